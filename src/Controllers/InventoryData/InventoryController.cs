using Controllers.Map;
using Controllers.World.Base;
using Models.FactoryManager;
using Models.Items;
using Models.SaveModels;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.InventoryData
{
    /// <summary>
    /// The operations on inventories. A stack holds up to its item's MaxInSlot (an item without one
    /// does not stack). An instance is the player's: it holds the player's inventory.
    /// </summary>
    public class InventoryController
    {
        public InventoryController(GlobalPlayerController globalPlayer)
        {
            var player = new JSONObject(Resources.Load<TextAsset>("Data/new_game").text)["player"];
            PlayerInventory = new PlayerInventory(player.GetIntField("inventory_slots"), globalPlayer);
        }

        public PlayerInventory PlayerInventory { get; private set; }

        /// <summary>
        /// Puts the saved slots into the player's inventory, which its users keep.
        /// </summary>
        public void RestoreFromModel(InventoryBaseSaveModel saveModel)
        {
            var restored = new Inventory(saveModel);
            PlayerInventory.Slots.Clear();
            PlayerInventory.Slots.AddRange(restored.Slots);
            PlayerInventory.NotifyChanged();
        }

        /// <summary>
        /// Puts as much of the holder as fits onto stacks of its item, then into empty slots; the
        /// holder keeps what did not fit. True when all of it fit.
        /// </summary>
        public static bool Add(Inventory inventory, ItemHolder itemHolder)
        {
            int maxInSlot = GetMaxInSlot(itemHolder.Item);
            var slots = inventory.Slots;
            for (int index = 0; index < slots.Count && itemHolder.Amount > 0; index++)
            {
                if (slots[index] != ItemHolder.ItemHolderNull && slots[index].Item == itemHolder.Item && slots[index].Amount < maxInSlot)
                {
                    int moved = System.Math.Min(maxInSlot - slots[index].Amount, itemHolder.Amount);
                    slots[index].Amount += moved;
                    itemHolder.Amount -= moved;
                }
            }

            for (int index = 0; index < slots.Count && itemHolder.Amount > 0; index++)
            {
                if (slots[index] == ItemHolder.ItemHolderNull)
                {
                    int moved = System.Math.Min(maxInSlot, itemHolder.Amount);
                    slots[index] = new ItemHolder(itemHolder.Item, moved, itemHolder.Condition);
                    itemHolder.Amount -= moved;
                }
            }

            inventory.NotifyChanged();
            return itemHolder.Amount == 0;
        }

        /// <summary>
        /// Adds the amount of the item; what does not fit is left out and counted in the result.
        /// </summary>
        public static int AddItemsPack(Inventory inventory, ItemBase item, int amount, bool notify = false)
        {
            var change = inventory.OnChange;
            inventory.OnChange = null;
            var itemHolder = new ItemHolder(item, amount, 1f);
            Add(inventory, itemHolder);
            inventory.OnChange = change;
            if (notify)
            {
                inventory.NotifyChanged();
            }

            return itemHolder.Amount;
        }

        /// <summary>
        /// Whether the amount of the named item would fit.
        /// </summary>
        public static bool IsEnoughPlaceForItem(Inventory inventory, string name, int amount)
        {
            var item = ItemBasePool.GetItem(name);
            int maxInSlot = GetMaxInSlot(item);
            int space = 0;
            foreach (var slot in inventory.Slots)
            {
                if (slot == ItemHolder.ItemHolderNull)
                {
                    space += maxInSlot;
                }
                else if (slot.Item == item)
                {
                    space += System.Math.Max(0, maxInSlot - slot.Amount);
                }
            }

            return space >= amount;
        }

        /// <summary>
        /// Takes the amount of the named item from the last stacks first; when there is less, takes
        /// nothing and gives false.
        /// </summary>
        public static bool RemoveAmountResourceByName(Inventory inventory, string name, int amount = 1)
        {
            var item = ItemBasePool.GetItem(name);
            if (item == ItemBase.ItemBaseNull || inventory.GetAmountResource(item) < amount)
            {
                return false;
            }

            var slots = inventory.Slots;
            for (int index = slots.Count - 1; index >= 0 && amount > 0; index--)
            {
                if (slots[index].Item == item)
                {
                    int taken = System.Math.Min(slots[index].Amount, amount);
                    slots[index].Amount -= taken;
                    amount -= taken;
                    if (slots[index].Amount == 0)
                    {
                        slots[index] = ItemHolder.ItemHolderNull;
                    }
                }
            }

            inventory.NotifyChanged();
            return true;
        }

        /// <summary>
        /// Empties the slot.
        /// </summary>
        public static void Remove(Inventory inventory, int slotIndex, bool notify)
        {
            inventory.Slots[slotIndex] = ItemHolder.ItemHolderNull;
            if (notify)
            {
                inventory.NotifyChanged();
            }
        }

        public static void Clear(Inventory inventory)
        {
            for (int index = 0; index < inventory.Slots.Count; index++)
            {
                inventory.Slots[index] = ItemHolder.ItemHolderNull;
            }
        }

        /// <summary>
        /// A new inventory of the given size with the items put together onto as few stacks as
        /// fit.
        /// </summary>
        public static Inventory OptimizeInventory(Inventory inventory, int slotsCount)
        {
            var optimized = new Inventory(slotsCount);
            foreach (var slot in inventory.Slots)
            {
                if (slot != ItemHolder.ItemHolderNull)
                {
                    Add(optimized, new ItemHolder(slot.Item, slot.Amount, slot.Condition));
                }
            }

            optimized.OnChange = inventory.OnChange;
            return optimized;
        }

        public static int GetMaxInSlot(ItemBase item)
        {
            return System.Math.Max(1, item.BaseProperties.MaxInSlot);
        }
    }
}
