using System;
using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World.Base;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The player's inventory: a slot view for each inventory slot, made from the template slot and
    /// redrawn whenever the inventory changes. An interaction opens it together with a custom panel
    /// (a box, a market, a device) that gets the same parameters. While it shows, a tap on a slot
    /// view holding an item selects it, and a tap on another slot view moves the item there.
    /// </summary>
    public class PlayerInventoryInteractionPanel : UiBasePlayerPanelView, ISubscriber
    {
        private const string CustomPanelKey = "custom_panel";

        [SerializeField]
        private GameObject _closeButton;
        [SerializeField]
        private ItemHolderSlotViewController _slotTemplate;

        private List<ItemHolderSlotViewController> _slotViews;
        private PlayerInventory _inventory;
        private UiBasePanelView _customPanel;
        private ItemHolderSlotViewController _selectedSlotView;

        protected override void OnInitialize()
        {
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            _inventory = Player.GlobalPlayer.InventoryController.PlayerInventory;

            _slotViews = ItemHolderSlotViewController.CreateInventorySlotViews(_slotTemplate, _inventory);

            _inventory.OnChange += Refresh;
            UIEventListener.Get(_closeButton).onClick += CloseButtonPressed;
            EventBus.Instance.Subscribe(Topic.ItemHolderSelected, this);

            Refresh();
            // The panel starts hidden; hiding it through Disable leaves the screen mode alone.
            Disable();
        }

        /// <summary>
        /// Shows the panel and, when the parameters name one under "custom_panel", that panel beside
        /// it, which is given back (null without one). An earlier custom panel is closed first.
        /// </summary>
        public UiBasePanelView ShowWithParams(Dictionary<string, object> showParams)
        {
            CloseCustomPanel();
            Show();

            object customPanelName;
            if (showParams != null && showParams.TryGetValue(CustomPanelKey, out customPanelName))
            {
                _customPanel = GameManager.DisplayManager.ShowPanelView((string)customPanelName, showParams, false);
            }

            return _customPanel;
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            var slotView = ((ItemHolderSelectedMessage)baseMessage).SelectedItemHolder;
            if (IsShowing == false)
            {
                return;
            }

            if (_selectedSlotView == null)
            {
                if (slotView.ItemHolder != ItemHolder.ItemHolderNull)
                {
                    _selectedSlotView = slotView;
                    _selectedSlotView.SetSelected(true);
                }

                return;
            }

            if (slotView != _selectedSlotView)
            {
                MoveItem(_selectedSlotView, slotView);
            }

            ClearSelection();
        }

        public void Refresh()
        {
            foreach (var slotView in _slotViews)
            {
                slotView.UpdateView();
            }
        }

        protected override void OnShow()
        {
            base.OnShow();
            Refresh();
        }

        protected override void OnHide()
        {
            CloseCustomPanel();
            base.OnHide();
        }

        private void CloseButtonPressed(GameObject go)
        {
            Hide();
        }

        /// <summary>
        /// Onto a stack of the same item goes as much as fits, the rest stays; into an empty slot
        /// the whole stack goes; a slot holding another item changes places with the first one
        /// when each slot takes the other's item. A slot that does not take the item leaves both.
        /// </summary>
        private static void MoveItem(ItemHolderSlotViewController from, ItemHolderSlotViewController to)
        {
            var moved = from.ItemHolder;
            var target = to.ItemHolder;
            // The selected slot may have been emptied meanwhile (a pet eats from its feeder).
            if (moved == ItemHolder.ItemHolderNull || to.CanPlaceItem(moved.Item) == false)
            {
                return;
            }

            if (target.Item == moved.Item)
            {
                int amount = Math.Min(InventoryController.GetMaxInSlot(moved.Item) - target.Amount, moved.Amount);
                target.Amount += amount;
                moved.Amount -= amount;
                to.PlaceItem(target);
                from.PlaceItem(moved.Amount > 0 ? moved : ItemHolder.ItemHolderNull);
            }
            else if (target == ItemHolder.ItemHolderNull || from.CanPlaceItem(target.Item))
            {
                to.PlaceItem(moved);
                from.PlaceItem(target);
            }
        }

        private void ClearSelection()
        {
            if (_selectedSlotView != null)
            {
                _selectedSlotView.SetSelected(false);
                _selectedSlotView = null;
            }
        }

        private void CloseCustomPanel()
        {
            ClearSelection();
            if (_customPanel != null)
            {
                _customPanel.Hide();
                Destroy(_customPanel.gameObject);
                _customPanel = null;
            }
        }

        private void OnDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.ItemHolderSelected, this);
            if (_inventory != null)
            {
                _inventory.OnChange -= Refresh;
            }
        }
    }
}
