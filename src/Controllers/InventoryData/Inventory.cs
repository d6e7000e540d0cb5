using System;
using System.Collections.Generic;
using Controllers.World.Base;
using Models.FactoryManager;
using Models.Items;
using Models.SaveModels;

namespace Controllers.InventoryData
{
    /// <summary>
    /// A fixed number of slots, each holding a stack of one item or ItemHolderNull. The operations
    /// on it are InventoryController's.
    /// </summary>
    public class Inventory
    {
        public Action OnChange;

        public List<ItemHolder> Slots { get; private set; }

        /// <summary>
        /// The names of the items the player may put into the slots; null when they take any item,
        /// empty when the player may only take from them.
        /// </summary>
        public ICollection<string> AllowedItemNames { get; set; }

        public Inventory(int slotsCount)
        {
            Slots = new List<ItemHolder>();
            for (int index = 0; index < slotsCount; index++)
            {
                Slots.Add(ItemHolder.ItemHolderNull);
            }
        }

        public Inventory(InventoryBaseSaveModel saveModel)
        {
            Slots = new List<ItemHolder>();
            foreach (var slot in saveModel.Slots)
            {
                Slots.Add(slot == null ? ItemHolder.ItemHolderNull : ItemHolderFactory.GetItem(slot));
            }
        }

        public int GetAmountResource(ItemBase item)
        {
            int amount = 0;
            foreach (var slot in Slots)
            {
                if (slot.Item == item)
                {
                    amount += slot.Amount;
                }
            }

            return amount;
        }

        public bool CanPlaceItem(ItemBase item)
        {
            return AllowedItemNames == null || item.Names.Exists(AllowedItemNames.Contains);
        }

        public ItemHolder GetItemHolderAtSlotIndex(int index)
        {
            return Slots[index];
        }

        public InventoryBaseSaveModel GetInventoryBaseSaveModel()
        {
            var slots = new List<ItemHolderSaveModel>();
            foreach (var slot in Slots)
            {
                slots.Add(slot == ItemHolder.ItemHolderNull ? null : slot.GetModel());
            }

            return new InventoryBaseSaveModel(slots);
        }

        public void NotifyChanged()
        {
            if (OnChange != null)
            {
                OnChange();
            }
        }
    }
}
