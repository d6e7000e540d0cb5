/*
 * Money label kept in sync by the money-changed event. Initialization subscribes, then calls the
 * same handler directly with the current amount, so the label is filled at once. OnDestroy removes
 * the subscription.
 */
using Controllers.GameVars;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiMoneyWidget : UiBaseWidget
    {
        [SerializeField]
        private UILabel _moneyAmountLabel;

        protected override void OnInitialize()
        {
            GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged += OnMoneyChanged;
            OnMoneyChanged(GameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount());
            // The click listener is attached to this widget's own game object.
            UIEventListener.Get(gameObject).onClick += OnMoneyClicked;
        }

        private void OnMoneyClicked(GameObject go)
        {

        }

        private void OnMoneyChanged(int moneyAmount)
        {
            _moneyAmountLabel.text = moneyAmount.ToString();
        }

        private void OnDestroy()
        {
            GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged -= OnMoneyChanged;
        }
    }
}
