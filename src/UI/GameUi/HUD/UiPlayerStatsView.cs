using Controllers.Characters.PlayerControllers;
using UnityEngine;
using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// Sets up the stat sub-views in one place, since two of them are plain MonoBehaviours with
    /// their own init calls.
    /// </summary>
    public class UiPlayerStatsView : UiBaseWidget
    {
        public UiPlayerLifeStatsView LifeStatsView;
        public UiOxygenLevelView OxygenLevelView;
        public UiPlayerLevelView PlayerLevelView;

        protected override void OnInitialize()
        {
            var player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            
            LifeStatsView.Initialize();
            OxygenLevelView.Init(player);
            PlayerLevelView.Initialize();
        }
    }
}
