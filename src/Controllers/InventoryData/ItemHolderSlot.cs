using System;
using System.Collections.Generic;
using Controllers.World.Base;
using Models.FactoryManager;
using Models.Items;
using Models.SaveModels;

namespace Controllers.InventoryData
{
    /// <summary>
    /// A single slot of a device or a part (a fuel slot, a feeder): PlacedItem is ItemHolderNull
    /// when it is empty.
    /// </summary>
    public class ItemHolderSlot
    {
        public Action OnItemChange;

        public ItemHolder PlacedItem { get; private set; }

        /// <summary>
        /// The names of the items the player may put into the slot; null when it takes any item.
        /// </summary>
        public ICollection<string> AllowedItemNames { get; set; }

        public ItemHolderSlot()
        {
            PlacedItem = ItemHolder.ItemHolderNull;
        }

        public ItemHolderSlot(ItemHolderSlotSaveModel saveModel)
        {
            PlacedItem = saveModel == null || saveModel.PlacedItem == null
                ? ItemHolder.ItemHolderNull
                : ItemHolderFactory.GetItem(saveModel.PlacedItem);
        }

        /// <summary>
        /// The amount of the named item in the slot; 0 for another item or an empty slot.
        /// </summary>
        public int HasItemAmount(string itemName)
        {
            return PlacedItem != ItemHolder.ItemHolderNull && PlacedItem.Item.Names.Contains(itemName) ? PlacedItem.Amount : 0;
        }

        public bool CanPlaceItem(ItemBase item)
        {
            return AllowedItemNames == null || item.Names.Exists(AllowedItemNames.Contains);
        }

        /// <summary>
        /// Takes up to count items; the slot is empty when none are left.
        /// </summary>
        public void RemoveItems(int count, bool notify)
        {
            if (PlacedItem == ItemHolder.ItemHolderNull)
            {
                return;
            }

            PlacedItem.Amount -= Math.Min(count, PlacedItem.Amount);
            if (PlacedItem.Amount == 0)
            {
                PlacedItem = ItemHolder.ItemHolderNull;
            }

            if (notify && OnItemChange != null)
            {
                OnItemChange();
            }
        }

        /// <summary>
        /// Puts the item into the slot in place of what it held; null empties the slot.
        /// </summary>
        public void PlaceItem(ItemHolder itemHolder, bool notify)
        {
            PlacedItem = itemHolder ?? ItemHolder.ItemHolderNull;
            if (notify && OnItemChange != null)
            {
                OnItemChange();
            }
        }

        public ItemHolderSlotSaveModel GetModel()
        {
            return new ItemHolderSlotSaveModel(PlacedItem == ItemHolder.ItemHolderNull ? null : PlacedItem.GetModel());
        }
    }
}
