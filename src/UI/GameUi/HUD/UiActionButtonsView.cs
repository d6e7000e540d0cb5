using Models.Items;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// The use, jump and pick-up buttons, wired to the player's input binder. Use is held, so it
    /// takes presses; the pick-up button shows only while an item is near.
    /// </summary>
    public class UiActionButtonsView : UiBaseWidget
    {
        public UiActionButton UseButton;

        [SerializeField]
        private GameObject _jumpButton;
        [SerializeField]
        private GameObject _getItemButton;
        [SerializeField]
        private UISprite _getItemIcon;

        protected override void OnInitialize()
        {
            var inputPlayerBinder = GameManager.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder;
            UIEventListener.Get(UseButton.gameObject).onPress += inputPlayerBinder.UseButtonPressed;
            UIEventListener.Get(_jumpButton).onClick += inputPlayerBinder.JumpButtonClicked;
            UIEventListener.Get(_getItemButton).onClick += inputPlayerBinder.GetItemButtonClicked;

            UseButton.FillSprite.fillAmount = 0f;
            UpdateGetItemButton(null);
        }

        /// <summary>
        /// Shows the pick-up button with the item's icon; null hides it.
        /// </summary>
        public void UpdateGetItemButton(ItemBase item)
        {
            _getItemButton.SetActive(item != null);
            if (item != null)
            {
                GameHelper.SetSprite(_getItemIcon, item.BaseProperties.Icon);
            }
        }
    }
}
