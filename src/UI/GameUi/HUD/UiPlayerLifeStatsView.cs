/*
 * Binds four changing-stat sub-views to the player's live stats at initialization: health, hunger,
 * thirst and energy. Energy is shown by the view named SleepView. After this call each sub-view
 * holds its own stat.
 */
using Controllers.Map;
using UnityEngine;
using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    public class UiPlayerLifeStatsView : UiBaseWidget
    {
        public UiChangingStatView HealthView;
        public UiChangingStatView HungerView;
        public UiChangingStatView ThirstView;
        public UiChangingStatView SleepView;

        protected override void OnInitialize()
        {
            var player = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController;
            var playerStats = player.PlayerStatsController.LiveStats;

            HealthView.Init(playerStats.Health);
            HungerView.Init(playerStats.Hunger);
            ThirstView.Init(playerStats.Thirst);
            SleepView.Init(playerStats.Energy);
        }
    }
}
