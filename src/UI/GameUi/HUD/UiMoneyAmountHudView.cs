/*
 * Shows the player's money amount and opens the in-game shop panel when its button is clicked. The
 * amount is read once at initialization, then kept current by the money-changed event. That
 * subscription is removed on destroy.
 */
using Controllers.GameVars;
using UI.GameUi.InteractiveItemDialogs;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiMoneyAmountHudView : UiBaseWidget
    {
        public GameObject OpenShopButton;
        public UILabel MoneyAmountLabel;

        protected override void OnInitialize()
        {
            GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged += OnMoneyChanged;
            MoneyAmountLabel.text = GameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount().ToString();
            UIEventListener.Get(OpenShopButton).onClick += OnOpenShopClicked;
        }

        private void OnMoneyChanged(int newAmount)
        {
            MoneyAmountLabel.text = newAmount.ToString();
        }

        private void OnOpenShopClicked(GameObject go)
        {
            // The shop panel is requested by name with no show parameters.
            GameManager.DisplayManager.ShowPanelView("IngameShopPanel", null, false);
        }

        private void OnDestroy()
        {
            // Uses Unity's object truth test, so the unsubscribe is skipped when the game manager
            // is already destroyed.
            if (GameManager)
            {
                GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged -= OnMoneyChanged;
            }
        }
    }
}
