using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World.Base;
using Models.Items;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// Shows the item in one slot: a device's or part's slot, or a slot of an inventory. An empty
    /// slot shows no icon and no amount. UpdateView redraws it from the slot. A tap on it is
    /// published as ItemHolderSelectedMessage, and a selected slot shows its icon tinted.
    /// </summary>
    public class ItemHolderSlotViewController : UiBaseWidget
    {
        private static readonly Color SelectedColor = new Color(1f, 0.8f, 0.3f, 1f);

        [SerializeField]
        private UISprite _icon;
        [SerializeField]
        private UILabel _amountLabel;

        private ItemHolderSlot _itemHolderSlot;
        private Inventory _inventory;
        private int _slotIndex;

        /// <summary>
        /// The item in the slot now; ItemHolderNull when the slot is empty or none is set.
        /// </summary>
        public ItemHolder ItemHolder
        {
            get
            {
                if (_itemHolderSlot != null)
                {
                    return _itemHolderSlot.PlacedItem;
                }

                return _inventory != null ? _inventory.GetItemHolderAtSlotIndex(_slotIndex) : ItemHolder.ItemHolderNull;
            }
        }

        public void SetItemHolderSlot(ItemHolderSlot itemHolderSlot)
        {
            _itemHolderSlot = itemHolderSlot;
            _inventory = null;
        }

        public void SetInventorySlot(Inventory inventory, int slotIndex)
        {
            _itemHolderSlot = null;
            _inventory = inventory;
            _slotIndex = slotIndex;
        }

        /// <summary>
        /// Hides the template and makes a copy of it beside it for each slot of the inventory.
        /// </summary>
        public static List<ItemHolderSlotViewController> CreateInventorySlotViews(ItemHolderSlotViewController template, Inventory inventory)
        {
            var slotViews = new List<ItemHolderSlotViewController>();
            template.gameObject.SetActive(false);
            for (int index = 0; index < inventory.Slots.Count; index++)
            {
                var slotView = Instantiate(template, template.transform.parent);
                slotView.gameObject.SetActive(true);
                slotView.Initialize();
                slotView.SetInventorySlot(inventory, index);
                slotViews.Add(slotView);
            }

            return slotViews;
        }

        /// <summary>
        /// Whether the slot's own rule lets the player put the item into it.
        /// </summary>
        public bool CanPlaceItem(ItemBase item)
        {
            return _itemHolderSlot != null ? _itemHolderSlot.CanPlaceItem(item) : _inventory.CanPlaceItem(item);
        }

        /// <summary>
        /// Puts the item into the slot in place of what it held (ItemHolderNull empties it), tells
        /// the slot's listeners and redraws the view.
        /// </summary>
        public void PlaceItem(ItemHolder itemHolder)
        {
            if (_itemHolderSlot != null)
            {
                _itemHolderSlot.PlaceItem(itemHolder, true);
            }
            else
            {
                _inventory.Slots[_slotIndex] = itemHolder;
                _inventory.NotifyChanged();
            }

            UpdateView();
        }

        public void SetSelected(bool selected)
        {
            _icon.color = selected ? SelectedColor : Color.white;
        }

        public void UpdateView()
        {
            var itemHolder = ItemHolder;
            bool empty = itemHolder == ItemHolder.ItemHolderNull;
            _icon.enabled = !empty;
            if (!empty)
            {
                GameHelper.SetSprite(_icon, itemHolder.Item.BaseProperties.Icon);
            }

            _amountLabel.text = empty ? string.Empty : itemHolder.Amount.ToString();
        }

        private void OnClick()
        {
            EventBus.Instance.Publish(Topic.ItemHolderSelected, new ItemHolderSelectedMessage(this));
        }
    }
}
