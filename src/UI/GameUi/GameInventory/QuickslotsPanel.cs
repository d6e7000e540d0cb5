/*
 * Binds a fixed set of slot views to a player inventory. Initialize must run first, since it
 * collects the views, including inactive ones, and hooks their clicks. SetInventory then maps view
 * i to inventory slot i, moves the OnChange subscription from any previous inventory to the new
 * one, and redraws. Refresh redraws every view, and OnDestroy drops the subscription.
 */
using Controllers.InventoryData;
using Controllers.World.Base;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The quick slots bar: its slot views show the first slots of the player's inventory, redrawn
    /// whenever the inventory changes. Tapping a slot uses its item.
    /// </summary>
    public class QuickslotsPanel : UiBaseWidget
    {
        private ItemHolderSlotViewController[] _slotViews;
        private PlayerInventory _inventory;

        protected override void OnInitialize()
        {
            _slotViews = Root.GetComponentsInChildren<ItemHolderSlotViewController>(true);
            foreach (var slotView in _slotViews)
            {
                slotView.Initialize();
                UIEventListener.Get(slotView.gameObject).onClick += OnSlotClicked;
            }
        }

        /// <summary>
        /// Slot views beyond the inventory's size stay empty.
        /// </summary>
        public void SetInventory(PlayerInventory inventory)
        {
            // Unhooking the old inventory first stops a replaced inventory from still redrawing
            // this bar when it changes.
            if (_inventory != null)
            {
                _inventory.OnChange -= Refresh;
            }

            _inventory = inventory;
            // The loop stops at whichever is shorter; with 8 views and 5 slots, only views 0 to 4
            // get a slot.
            for (int index = 0; index < _slotViews.Length && index < _inventory.Slots.Count; index++)
            {
                _slotViews[index].SetInventorySlot(_inventory, index);
            }

            _inventory.OnChange += Refresh;
            Refresh();
        }

        public void Refresh()
        {
            foreach (var slotView in _slotViews)
            {
                slotView.UpdateView();
            }
        }

        private void OnSlotClicked(GameObject slotObject)
        {
            var itemHolder = slotObject.GetComponent<ItemHolderSlotViewController>().ItemHolder;
            // An empty slot has no item to use, so the tap is ignored.
            if (itemHolder != ItemHolder.ItemHolderNull)
            {
                GameManager.DataManager.MainGameLogic.LevelManager.Player.UseItem(itemHolder);
            }
        }

        private void OnDestroy()
        {
            if (_inventory != null)
            {
                // This stops the inventory from calling Refresh on a destroyed panel.
                _inventory.OnChange -= Refresh;
            }
        }
    }
}
