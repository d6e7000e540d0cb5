using Controllers.Characters.PlayerControllers;
using Controllers.World.Boats;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// The controls shown while the player is in a boat: the steering and throttle buttons drive
    /// the boat while they are held, and the exit button takes the player out and brings back the
    /// simple HUD.
    /// </summary>
    public class UiBoatControlPanel : UiBasePanelView
    {
        [SerializeField]
        private GameObject _exitButton;
        [SerializeField]
        private GameObject _steerLeftButton;
        [SerializeField]
        private GameObject _steerRightButton;
        [SerializeField]
        private GameObject _throttleButton;

        private PlayerViewController _player;

        private SceneBoatViewController CurrentBoat
        {
            get { return _player.WorldInteractionController.SceneBoatViewController; }
        }

        /// <summary>
        /// The panel is made before the player exists, so its buttons are wired here.
        /// </summary>
        public void InitializeAfterPlayerInit()
        {
            _player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            UIEventListener.Get(_exitButton).onClick += ExitButtonPressed;
            UIEventListener.Get(_steerLeftButton).onPress += SteerLeftButtonPressed;
            UIEventListener.Get(_steerRightButton).onPress += SteerRightButtonPressed;
            UIEventListener.Get(_throttleButton).onPress += ThrottleButtonPressed;
        }

        private void ExitButtonPressed(GameObject go)
        {
            // The simple HUD comes first, so that a weapon taken back in hand shows its controls.
            _player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
            _player.WorldInteractionController.ExitFromCurrentVehicle();
        }

        private void SteerLeftButtonPressed(GameObject go, bool isPressed)
        {
            if (CurrentBoat != null)
            {
                CurrentBoat.DrivingControls.SteeringValue = isPressed ? -1f : 0f;
            }
        }

        private void SteerRightButtonPressed(GameObject go, bool isPressed)
        {
            if (CurrentBoat != null)
            {
                CurrentBoat.DrivingControls.SteeringValue = isPressed ? 1f : 0f;
            }
        }

        private void ThrottleButtonPressed(GameObject go, bool isPressed)
        {
            if (CurrentBoat != null)
            {
                CurrentBoat.DrivingControls.AccelerationValue = isPressed ? 1f : 0f;
            }
        }
    }
}
