/*
 * Holds two map buttons, one for normal play and one for boat mode, both routed to the same
 * map-click handler on the player's input binder. SetMode keeps exactly one of them visible.
 */
using Controllers.Characters.PlayerControllers;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiMapButtonsView : UiBaseWidget
    {
        public GameObject MainMapButton;
        public GameObject InBoatMapButton;

        private PlayerViewController _player;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            UIEventListener.Get(MainMapButton).onClick +=  _player.InputController.InputPlayerBinder.MapButtonClicked;
            UIEventListener.Get(InBoatMapButton).onClick +=  _player.InputController.InputPlayerBinder.MapButtonClicked;
            
        }

        /// <summary>
        /// True shows the in-boat button and hides the main one; false does the reverse.
        /// </summary>
        public void SetMode(bool inBoatMode)
        {
            MainMapButton.SetActive(!inBoatMode);
            InBoatMapButton.SetActive(inBoatMode);
        }
    }
}
