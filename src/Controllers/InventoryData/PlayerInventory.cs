/*
 * Keeps the player's items and sends whatever does not fit to the ground in front of the player.
 * Adding, counting and removing go through the InventoryController static helpers, which take this
 * inventory, and item names are looked up in ItemBasePool. For an item pack, each entry's amount
 * is multiplied by the requested count before it is checked, added or removed. Dropped items are
 * placed using the owner's local position and rotation, so the owner must be the player whose
 * scene receives the world item.
 */
using System.Collections.Generic;
using Controllers.Map;
using Controllers.World.Base;
using Models.FactoryManager;
using Models.Items;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.InventoryData
{
    /// <summary>
    /// The player's inventory. What does not fit is dropped on the ground as a world item in front
    /// of the player. An item pack (such as a recipe) maps item names to amounts, taken as many times
    /// as asked.
    /// </summary>
    public class PlayerInventory : Inventory
    {
        /// <summary>
        /// Distance, in local scene units, from the player's position to the point where an
        /// overflowing item is dropped.
        /// </summary>
        private const float DropDistance = 1.5f;

        /// <summary>
        /// Supplies the position and facing used by DropToTheGround.
        /// </summary>
        private readonly GlobalPlayerController _owner;

        public PlayerInventory(int slotsCount, GlobalPlayerController owner) : base(slotsCount)
        {
            _owner = owner;
        }

        /// <summary>
        /// True when all of the holder fit; otherwise the holder keeps the rest.
        /// </summary>
        public bool AddItem(ItemHolder itemHolder)
        {
            return InventoryController.Add(this, itemHolder);
        }

        public void AddItem(string itemName, int amount)
        {
            InventoryController.AddItemsPack(this, ItemBasePool.GetItem(itemName), amount, true);
        }

        public bool IsEnoughPlaceForItem(string itemName, int amount)
        {
            return InventoryController.IsEnoughPlaceForItem(this, itemName, amount);
        }

        public int GetAmountResourceByName(string itemName)
        {
            return GetAmountResource(ItemBasePool.GetItem(itemName));
        }

        public bool RemoveAmountResourceByName(string itemName, int amount)
        {
            return InventoryController.RemoveAmountResourceByName(this, itemName, amount);
        }

        public bool RemoveAmountResource(ItemBase item, int amount)
        {
            // The item's first name is the key that the removal by name uses.
            return InventoryController.RemoveAmountResourceByName(this, item.Names[0], amount);
        }

        public void AddItemOrDropToTheGround(ItemHolder itemHolder)
        {
            if (AddItem(itemHolder) == false)
            {
                DropToTheGround(itemHolder.Item, itemHolder.Amount);
            }
        }

        public void AddItemPackOrDropToTheGround(ItemBase item, int amount, bool notify = false)
        {
            // AddItemsPack returns how many units did not fit; only that remainder is dropped.
            int left = InventoryController.AddItemsPack(this, item, amount, notify);
            if (left > 0)
            {
                DropToTheGround(item, left);
            }
        }

        public void AddItemPackOrDropToTheGround(Dictionary<string, int> itemPack, int multiplier)
        {
            foreach (var item in itemPack)
            {
                // Example: a pack {"wood": 3} with multiplier 2 asks for 6 wood, and any part that
                // does not fit is dropped.
                AddItemPackOrDropToTheGround(ItemBasePool.GetItem(item.Key), item.Value * multiplier, true);
            }
        }

        public bool ContainsItemPack(Dictionary<string, int> itemPack, int multiplier)
        {
            foreach (var item in itemPack)
            {
                // Each entry is checked on its own, and the first short entry gives false; an
                // empty pack gives true.
                if (GetAmountResourceByName(item.Key) < item.Value * multiplier)
                {
                    return false;
                }
            }

            return true;
        }

        public void RemoveResourcePack(Dictionary<string, int> itemPack, int multiplier)
        {
            foreach (var item in itemPack)
            {
                RemoveAmountResourceByName(item.Key, item.Value * multiplier);
            }
        }

        public InventoryBaseSaveModel GetModel()
        {
            return GetInventoryBaseSaveModel();
        }

        private void DropToTheGround(ItemBase item, int amount)
        {
            // Turns the world forward axis by the owner's Euler angles. Example: rotation (0, 90,
            // 0) gives forward (1, 0, 0), so the drop lands at position + (1.5, 0, 0).
            Vector3 forward = Quaternion.Euler(_owner.LocalRotation) * Vector3.forward;
            GameManager.Instance.DataManager.MainGameLogic.LevelManager.ItemCreationManager.WorldItemObjectCreator
                .DropOnGround(item, amount, _owner.LocalPosition + forward * DropDistance);
        }
    }
}
