using System;
using UnityEngine;

namespace Controllers.GameVars
{
    /// <summary>
    /// The player's game money, kept in PlayerPrefs.
    /// </summary>
    public class GameMoney
    {
        private const string MoneyKey = "GameMoney";

        public event Action<int> OnMoneyChanged;

        public int GetMoneyAmount()
        {
            return PlayerPrefs.GetInt(MoneyKey);
        }

        public void AddMoney(int amount)
        {
            int newAmount = GetMoneyAmount() + amount;
            PlayerPrefs.SetInt(MoneyKey, newAmount);
            if (OnMoneyChanged != null)
            {
                OnMoneyChanged(newAmount);
            }
        }

        /// <summary>
        /// Pays the price if the balance covers it; otherwise nothing changes.
        /// </summary>
        public bool PayPrice(int price)
        {
            int amount = GetMoneyAmount();
            if (price > amount)
            {
                return false;
            }

            PlayerPrefs.SetInt(MoneyKey, amount - price);
            if (OnMoneyChanged != null)
            {
                OnMoneyChanged(amount - price);
            }

            return true;
        }
    }
}
