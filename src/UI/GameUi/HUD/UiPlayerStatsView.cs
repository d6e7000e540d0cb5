using Controllers.Characters.PlayerControllers;
using UnityEngine;
using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// Sets up the stat sub-views in one place, since two of them are plain MonoBehaviours with
    /// their own init calls: life, oxygen, level, experience, skill points and money.
    /// </summary>
    public class UiPlayerStatsView : UiBaseWidget
    {
        public UiPlayerLifeStatsView LifeStatsView;
        public UiOxygenLevelView OxygenLevelView;
        public UiPlayerLevelView PlayerLevelView;
        public UiXpLevelWidget XpLevelWidget;
        public UiXpPointsWidget XpPointsWidget;
        public UiMoneyAmountHudView MoneyAmountHudView;
        public UiMoneyWidget MoneyWidget;

        protected override void OnInitialize()
        {
            var player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            
            LifeStatsView.Initialize();
            OxygenLevelView.Init(player);
            PlayerLevelView.Initialize();
            XpLevelWidget.Initialize();
            XpPointsWidget.Initialize();
            MoneyAmountHudView.Initialize();
            MoneyWidget.Initialize();
        }
    }
}
