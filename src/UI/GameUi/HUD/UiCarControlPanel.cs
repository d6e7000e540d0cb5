using Controllers.Characters.PlayerControllers;
using Controllers.World.Technics;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// The controls shown while the player is in a car: the steering, throttle and brake buttons
    /// drive the car while they are held, the headlights and fuel buttons switch the lights and open
    /// the fuel dialog, and the exit button takes the player out and brings back the simple HUD.
    /// </summary>
    public class UiCarControlPanel : UiBasePanelView
    {
        [SerializeField]
        private GameObject _exitButton;
        [SerializeField]
        private GameObject _steerLeftButton;
        [SerializeField]
        private GameObject _steerRightButton;
        [SerializeField]
        private GameObject _throttleButton;
        [SerializeField]
        private GameObject _brakeButton;
        [SerializeField]
        private GameObject _headlightsButton;
        [SerializeField]
        private GameObject _fuelButton;

        private PlayerViewController _player;

        private SceneCarViewController CurrentCar
        {
            get { return _player.WorldInteractionController.CarViewController; }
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
            UIEventListener.Get(_brakeButton).onPress += BrakeButtonPressed;
            UIEventListener.Get(_headlightsButton).onClick += HeadlightsButtonPressed;
            UIEventListener.Get(_fuelButton).onClick += FuelButtonPressed;
        }

        private void ExitButtonPressed(GameObject go)
        {
            // The simple HUD comes first, so that a weapon taken back in hand shows its controls.
            _player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
            _player.WorldInteractionController.ExitFromCurrentVehicle();
        }

        private void SteerLeftButtonPressed(GameObject go, bool isPressed)
        {
            if (CurrentCar != null)
            {
                CurrentCar.DrivingControls.SteeringValue = isPressed ? -1f : 0f;
            }
        }

        private void SteerRightButtonPressed(GameObject go, bool isPressed)
        {
            if (CurrentCar != null)
            {
                CurrentCar.DrivingControls.SteeringValue = isPressed ? 1f : 0f;
            }
        }

        private void ThrottleButtonPressed(GameObject go, bool isPressed)
        {
            if (CurrentCar != null)
            {
                CurrentCar.DrivingControls.AccelerationValue = isPressed ? 1f : 0f;
            }
        }

        private void BrakeButtonPressed(GameObject go, bool isPressed)
        {
            if (CurrentCar != null)
            {
                CurrentCar.DrivingControls.BrakeValue = isPressed ? 1f : 0f;
            }
        }

        private void HeadlightsButtonPressed(GameObject go)
        {
            if (CurrentCar != null)
            {
                CurrentCar.SwitchHeadlight();
            }
        }

        private void FuelButtonPressed(GameObject go)
        {
            if (CurrentCar != null)
            {
                CurrentCar.ShowFuelDialog();
            }
        }
    }
}
