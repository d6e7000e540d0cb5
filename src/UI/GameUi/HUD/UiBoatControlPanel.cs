using Controllers.Characters.PlayerControllers;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// The controls shown while the player is in a boat. Its exit button takes the player out and
    /// brings back the simple HUD.
    /// </summary>
    public class UiBoatControlPanel : UiBasePanelView
    {
        [SerializeField]
        private GameObject _exitButton;

        private PlayerViewController _player;

        /// <summary>
        /// The panel is made before the player exists, so its buttons are wired here.
        /// </summary>
        public void InitializeAfterPlayerInit()
        {
            _player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            UIEventListener.Get(_exitButton).onClick += ExitButtonPressed;
        }

        private void ExitButtonPressed(GameObject go)
        {
            _player.WorldInteractionController.ExitFromCurrentVehicle();
            _player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
        }
    }
}
