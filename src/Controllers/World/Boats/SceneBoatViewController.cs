namespace Controllers.World.Boats
{
    using Characters.PlayerControllers;
    using Map;
    using MainManagers.ModelViewEvent;
    using Models.Interactive.Interfaces;
    using Technics.TransportCustomization;
    using UnityEngine;

    /// <summary>
    /// The scene view of a boat. Using it seats the player; while the player is inside, the throttle
    /// goes to the boat's engine and the boat moves plainly along its heading at the engine's speed,
    /// turned by the steering. It does nothing until SetDataModel is called.
    /// </summary>
    public class SceneBoatViewController : MonoBehaviour, IBaseInteractive, IModelViewSubscriber
    {
        /// <summary>
        /// Degrees a second the boat turns at full steering.
        /// </summary>
        private const float TURN_SPEED = 45f;

        public GameObject PlayerPlaceInBoat; // the seat the player is parented to
        public GameObject ExitPoint; // where the player stands after getting out

        public BoatDrivingControls DrivingControls;

        private GlobalBoatController _model;
        private PlayerViewController _player;
        private Transform _cachedTransform;

        private bool _initialized;

        /// <summary>
        /// The initialized flag is set last, so updates received earlier are ignored.
        /// </summary>
        public void SetDataModel(GlobalBoatController dataModel)
        {
            _model = dataModel;
            _model.ModelViewEventLink.Subscribe(this);
            _cachedTransform = transform;
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            DrivingControls.Initialize(this);
            _cachedTransform.localPosition = _model.LocalPosition;
            _cachedTransform.localEulerAngles = _model.LocalRotation;
            _initialized = true;
        }

        public GlobalBoatController GetGlobalModel()
        {
            return _model;
        }

        public bool Use(PlayerViewController pvc = null)
        {
            _player.WorldInteractionController.EnterBoat(this);
            _model.BoatEngine.TurnOn();
            return true;
        }

        public void TurnOffEngine()
        {
            _model.BoatEngine.TurnOff();
            DrivingControls.AccelerationValue = 0f;
            DrivingControls.SteeringValue = 0f;
        }

        /// <summary>
        /// The on_manual_update message must carry a float delta time.
        /// </summary>
        public void OnNewMessage(string type, object body = null)
        {
            if (type == "on_manual_update")
            {
                OnManualUpdate((float) body);
            }
            else if (type == "on_manual_destroy")
            {
                ManualDestroy();
            }
        }

        /// <summary>
        /// This unsubscribes before destroying, so the model stops sending to a dead view.
        /// </summary>
        public void ManualDestroy()
        {
            _model.ModelViewEventLink.Unsubscribe(this);
            Destroy(gameObject);
        }

        private void OnManualUpdate(float deltaTime)
        {
            if (!_initialized)
            {
                return;
            }

            if (IsPlayerInside())
            {
                DrivingControls.ManualUpdate(deltaTime);
            }

            float speed = _model.BoatEngine.CurrentSpeed;
            if (speed != 0f)
            {
                _cachedTransform.Rotate(0f, DrivingControls.GetSteeringValue() * TURN_SPEED * deltaTime, 0f);
                _cachedTransform.position = _cachedTransform.position + _cachedTransform.forward * (speed * deltaTime);
            }

            _model.UpdateLocalPosition(_cachedTransform.localPosition, _cachedTransform.localEulerAngles);
            _model.SetCurrentSpeed(Mathf.Abs(speed) * 3.6f);
        }

        private bool IsPlayerInside()
        {
            return _player.WorldInteractionController.SceneBoatViewController == this;
        }
    }
}
