using System;
using Controllers.InventoryData;
using Controllers.World.Base;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The oil refinery's panel, shown as the "OilRefineryPanel" custom panel: the slot of the cells
    /// made, the time left until the next cell and its progress. The take button moves the cells
    /// into the player's inventory, as many as fit.
    /// </summary>
    public class OilRefineryPanel : UiBasePanelView
    {
        [SerializeField]
        private ItemHolderSlotViewController _resultSlot;
        [SerializeField]
        private UILabel _timeLeftLabel;
        [SerializeField]
        private UISprite _progressSprite;
        [SerializeField]
        private GameObject _takeButton;

        private Inventory _resultInventory;

        protected override void OnInitialize()
        {
            _resultSlot.Initialize();
            UIEventListener.Get(_takeButton).onClick += TakeButtonClicked;
        }

        public void SetData(Inventory resultInventory)
        {
            _resultInventory = resultInventory;
            _resultSlot.SetInventorySlot(_resultInventory, 0);
            _resultSlot.UpdateView();
        }

        /// <summary>
        /// Called by the refinery each frame while the panel is open, so a cell made meanwhile shows
        /// in the slot.
        /// </summary>
        public void UpdateStatus(float secondsLeft, float progress)
        {
            _timeLeftLabel.text = TimeSpan.FromSeconds(Mathf.Max(0f, secondsLeft)).ToString(@"hh\:mm\:ss");
            _progressSprite.fillAmount = progress;
            _resultSlot.UpdateView();
        }

        private void TakeButtonClicked(GameObject button)
        {
            var playerInventory = GameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory;
            for (int index = 0; index < _resultInventory.Slots.Count; index++)
            {
                var itemHolder = _resultInventory.Slots[index];
                if (itemHolder == ItemHolder.ItemHolderNull)
                {
                    continue;
                }

                // The holder keeps what did not fit in the player's inventory.
                if (playerInventory.AddItem(itemHolder))
                {
                    InventoryController.Remove(_resultInventory, index, true);
                }
                else
                {
                    _resultInventory.NotifyChanged();
                }
            }

            _resultSlot.UpdateView();
        }
    }
}
