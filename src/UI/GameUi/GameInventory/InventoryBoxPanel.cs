using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.World.Base;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// A storage's inventory (a box, a body's loot, a backpack), shown as the "InventoryBoxPanel"
    /// custom panel with the storage as "inventory": a slot view for each slot, and a button that
    /// moves what fits into the player's inventory.
    /// </summary>
    public class InventoryBoxPanel : UiBasePanelView
    {
        [SerializeField]
        private GameObject _takeAllButton;
        [SerializeField]
        private ItemHolderSlotViewController _slotTemplate;

        private List<ItemHolderSlotViewController> _slotViews;
        private Inventory _inventory;

        protected override void OnInitialize()
        {
            _inventory = (Inventory)ShowParams["inventory"];

            _slotViews = ItemHolderSlotViewController.CreateInventorySlotViews(_slotTemplate, _inventory);

            _inventory.OnChange += Refresh;
            UIEventListener.Get(_takeAllButton).onClick += TakeAllButtonPressed;
            Refresh();
        }

        public void Refresh()
        {
            foreach (var slotView in _slotViews)
            {
                slotView.UpdateView();
            }
        }

        /// <summary>
        /// A stack that does not fit whole stays in the storage with what is left of it.
        /// </summary>
        private void TakeAllButtonPressed(GameObject go)
        {
            var playerInventory = GameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory;
            for (int index = 0; index < _inventory.Slots.Count; index++)
            {
                var itemHolder = _inventory.GetItemHolderAtSlotIndex(index);
                if (itemHolder != ItemHolder.ItemHolderNull && playerInventory.AddItem(itemHolder))
                {
                    InventoryController.Remove(_inventory, index, false);
                }
            }

            _inventory.NotifyChanged();
        }

        private void OnDestroy()
        {
            if (_inventory != null)
            {
                _inventory.OnChange -= Refresh;
            }
        }
    }
}
