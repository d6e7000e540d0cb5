using System.Collections.Generic;
using Controllers.InventoryData;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The player's inventory: a slot view for each inventory slot, made from the template slot and
    /// redrawn whenever the inventory changes. An interaction opens it together with a custom panel
    /// (a box, a market, a device) that gets the same parameters.
    /// </summary>
    public class PlayerInventoryInteractionPanel : UiBasePlayerPanelView
    {
        private const string CustomPanelKey = "custom_panel";

        [SerializeField]
        private GameObject _closeButton;
        [SerializeField]
        private ItemHolderSlotViewController _slotTemplate;

        private List<ItemHolderSlotViewController> _slotViews;
        private PlayerInventory _inventory;
        private UiBasePanelView _customPanel;

        protected override void OnInitialize()
        {
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            _inventory = Player.GlobalPlayer.InventoryController.PlayerInventory;

            _slotViews = ItemHolderSlotViewController.CreateInventorySlotViews(_slotTemplate, _inventory);

            _inventory.OnChange += Refresh;
            UIEventListener.Get(_closeButton).onClick += CloseButtonPressed;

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

        private void CloseCustomPanel()
        {
            if (_customPanel != null)
            {
                _customPanel.Hide();
                Destroy(_customPanel.gameObject);
                _customPanel = null;
            }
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
