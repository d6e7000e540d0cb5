/*
 * Scene view of a car that mirrors a GlobalCarController model. SetDataModel subscribes to the
 * model's view events, wires the child controllers, places the transform from the model's stored
 * position and only then marks the view ready. The model drives it with messages: manual updates
 * write the transform and speed back into the model and run driving and dashboard only while the
 * player sits in this car. A repaint message recolors the body, and a destroy message unsubscribes
 * and removes the GameObject. Use resets a flipped car, or seats the player and starts the engine.
 */
namespace Controllers.World.Technics
{
    using Boats;
    using Characters.PlayerControllers;
    using Map;
    using MainManagers.ModelViewEvent;
    using Models.Interactive.Interfaces;
    using Models.Items;
    using System.Collections.Generic;
    using TechPaint;
    using UI.GameUi.GameDialogs;
    using UI.GameUi.HUD;
    using UI.UiHelpScripts;
    using UnityEngine;

    public class SceneCarViewController : MonoBehaviour, IBaseInteractive, IModelViewSubscriber
    {
        public ICarPhysicsAdapter CarPhysicsController; // постоянный контроллер объекта машины (Physics)
        public Transform CachedTransform { get; private set; } // кэширует внутри Transform. Нужен для оптимизации
        /// <summary>
        /// Absolute speed in km/h. It is refreshed only while the player is inside and set to 0
        /// otherwise.
        /// </summary>
        public float CarSpeedKph { get; private set; }
        public GameObject PlayerPlaceInCar; // ссылка на объект в машине обозначающий место сидения игрока
        public GameObject ExitPoint; // ссылка на объект обозначающий точку выхода из машины

        public float GasLevel { get; set; }

        public TransportCustomization.CarDrivingControls DrivingControls; // контроллер управления машиной
        public TransportCustomization.CarResetRotationController RotationReset; // контроллер сброса переворота машины
        public TransportCustomization.HeadlightsController Headlights; // контроллер управления фарами машины
        public TransportCustomization.CarDashboardController DashboardController; // контроллер панели флагов машины
        public CarHoodController HoodController; // контроллер капота машины
        public CarTrunkSceneView TrunkView; // вьюшка багажа
        public CarChassisSceneView ChassisView;

        private GlobalCarController _model;
        private PlayerViewController _player;
        /// <summary>
        /// Holds only children whose group name is CarBody; repainting applies the body color to
        /// these.
        /// </summary>
        private List<PaintableDetail> _paintableDetails = new List<PaintableDetail>();

        /// <summary>
        /// Set at the end of SetDataModel, so manual updates that arrive before then are ignored.
        /// </summary>
        private bool _initialized;

        public void SetDataModel(GlobalCarController dataModel)
        {
            _model = dataModel;
            _model.ModelViewEventLink.Subscribe(this);
            MainInitialization();
            RefreshPositionDataFromModel();
            _initialized = true;
        }

        public GlobalCarController GetGlobalModel()
        {
            return _model;
        }

        private void MainInitialization()
        {
            // CachedTransform must be set first, because RotationReset.Initialize and
            // RefreshPositionDataFromModel use it.
            CachedTransform = transform;
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            // The physics adapter is looked up by interface on this GameObject, such as
            // EvpCarPhysicsAdapter.
            CarPhysicsController = GetComponent<ICarPhysicsAdapter>();
            RotationReset.Initialize(CachedTransform);
            DrivingControls.Initialize(this);
            DashboardController.Initialize(this);
            HoodController.Initialize(this);
            ChassisView.Initialize(_model.Chassis);
            TrunkView.Initialize(this);
            RefreshPaintableDetailsList();
            UpdateVehicleBodyPaint();
        }

        private void RefreshPaintableDetailsList()
        {
            PaintableDetail[] detailsArr = GetComponentsInChildren<PaintableDetail>();
            foreach (PaintableDetail detail in detailsArr)
            {
                if (detail.PaintableDetailsGroupName == "CarBody")
                {
                    _paintableDetails.Add(detail);
                }
            }
        }

        private void RefreshPositionDataFromModel()
        {
            CachedTransform.localPosition = _model.LocalPosition;
            CachedTransform.localEulerAngles = _model.LocalRotation;
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // A successful flip reset uses up the interaction, so the player is not seated in the
            // same use.
            if (RotationReset.Respawn())
            {
                return true;
            }

            // In underwater mode the car cannot be entered, yet Use still reports success.
            if (_player.PlayerMovementController.UnderWaterMode)
            {
                return true;
            }

            PlayerEnter();
            return true;
        }

        public void PlayerEnter()
        {
            _player.WorldInteractionController.EnterCar(this);
            _model.EngineController.TurnOn();
        }

        public void SwitchHeadlight()
        {
            Headlights.SwitchHeadlight();
        }

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "on_manual_update")
            {
                // The update body must be a boxed float, because any other type makes this cast
                // throw.
                OnManualUpdate((float) body);
            }
            else if (type == "on_manual_destroy")
            {
                ManualDestroy();
            }
            else if (type == "on_body_repainted")
            {
                UpdateVehicleBodyPaint();
            }
        }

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

            if (_model != null)
            {
                // The model receives the speed from the previous update, since RecalculateSpeed
                // runs later in this method.
                _model.UpdateLocalPosition(CachedTransform.localPosition, CachedTransform.localEulerAngles);
                _model.SetCurrentSpeed(CarSpeedKph);
            }
            if (IsPlayerInside())
            {
                DrivingControls.ManualUpdate(deltaTime);
                RecalculateSpeed();
                DashboardController.ManualUpdate(deltaTime);
            }
            else
            {
                // Without the player inside, the car is stopped and its reported speed zeroed.
                CarSpeedKph = 0;
                DrivingControls.StopCar();
            }
        }

        private bool IsPlayerInside()
        {
            // The player counts as inside only when the world interaction controller's current car
            // view is this exact instance.
            return _player.WorldInteractionController.CarViewController == this;
        }

        private void RecalculateSpeed()
        {
            CarSpeedKph = Mathf.Abs(CarPhysicsController.GetCurrentSpeedInKph());
        }

        public float GetApproxGasLevel()
        {
            return _model.GasTank.GetFuelAmount();
        }

        public void AddFuel(int addCount)
        {
            _model.GasTank.AddFuel(addCount);
        }

        /// <summary>
        /// Получить уровень бензина в баке.
        /// </summary>
        public float GetApproxGasLevelCondition()
        {
            // Unlike GetApproxGasLevel, which returns the fuel amount, this returns the tank's
            // fill percent.
            return _model.GasTank.GetFillPercent();
        }

        /// <summary>
        /// Пока перекраска работает только на кузове машины
        /// </summary>
        public void UpdateVehicleBodyPaint()
        {
            foreach (var paintableDetail in _paintableDetails)
	        {
                paintableDetail.PaintInColor(_model.BodyController.BodyColor);
	        }
        }

        /// <summary>
        /// Диалог заправки машины
        /// </summary>
        public void ShowFuelDialog()
        {
            ItemBase _cell = Models.FactoryManager.ItemBasePool.GetItem("gasoline_cell");
            // The dialog opens only when one gasoline cell's MaxInSlot exceeds the fuel in the
            // tank. With MaxInSlot 20, a tank at 15 opens it, and a tank at 20 shows the tank-full
            // message.
            if (_cell.BaseProperties.MaxInSlot > GetApproxGasLevel())
            {
                FuelCarDialog _dialog = GameManager.Instance.DisplayManager.
                    ShowDialogView("FuelCarDialogView", new Dictionary<string, object> {
                        {"carViewController", this}

                    }) as FuelCarDialog;
            }
            else
            {
                _player.PlayerUiController.ShowLogText(Localization.Get("ui-car_fuel_tank_is_full"));
            }
        }
    }
}
