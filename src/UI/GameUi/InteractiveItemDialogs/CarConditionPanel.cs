/*
 * Panel showing a car's condition across engine parts, wheels, fuel and body. At initialization it
 * takes the scene car view from the show parameters under "model", gets that car's global model,
 * initializes every widget and then fills them. Refresh can be called later to re-read the model.
 * If there are no parameters, or the entry is not a car view, no widget is initialized or filled.
 */
using Controllers.World.Technics;
using UI.GameUi.GameWidgets;
using UI.UiBaseControllers;
using Controllers.Map;
using UnityEngine;

namespace UI.GameUi.InteractiveItemDialogs
{
    public class CarConditionPanel : UiBasePanelView
    {
        public UiCarPartWidget OilWidget;
        public UiCarPartWidget BeltsWidget;
        public UiCarPartWidget SparkPlugsWidget;
        public UiGasTankWidget GasolineWidget;
        public UiVehicleBodyConditionWidget BodyWidget;
        public UiVehicleBodyColorWidget BodyColorWidget;
        public UiCarPartWidget LeftFrontWheelWidget;
        public UiCarPartWidget RightFrontWheelWidget;
        public UiCarPartWidget LeftRearWheelWidget;
        public UiCarPartWidget RightRearWheelWidget;

        private SceneCarViewController _carViewController;
        /// <summary>
        /// The global car model that every widget refresh reads, so Refresh needs initialization to
        /// have found a car.
        /// </summary>
        private GlobalCarController _model;

        protected override void OnInitialize()
        {
            if (ShowParams != null)
            {
                _carViewController = ShowParams["model"] as SceneCarViewController;
                // The "as" cast yields null for an entry of any other type, which skips setup
                // entirely.
                if (_carViewController != null)
                {
                    _model = _carViewController.GetGlobalModel();
                    // Widgets are initialized before their first refresh.
                    InitializeWidgets();
                    Refresh();
                }
            }
        }

        public void Refresh()
        {
            RefreshWidgets();
        }

        private void InitializeWidgets()
        {
            OilWidget.Initialize();
            BeltsWidget.Initialize();
            SparkPlugsWidget.Initialize();
            LeftFrontWheelWidget.Initialize();
            RightFrontWheelWidget.Initialize();
            LeftRearWheelWidget.Initialize();
            RightRearWheelWidget.Initialize();
            GasolineWidget.Initialize();
            BodyWidget.Initialize();
            BodyColorWidget.Initialize();
        }

        private void RefreshWidgets()
        {
            // Engine widgets read the oil, belt and spark-plug placers; the wheel widgets below
            // take the four chassis wheels.
            OilWidget.RefreshCarData(_model.EngineController.OilPlacer);
            BeltsWidget.RefreshCarData(_model.EngineController.BeltPlacer);
            SparkPlugsWidget.RefreshCarData(_model.EngineController.SparkPlugsPlacer);
            LeftFrontWheelWidget.RefreshCarData(_model.Chassis.WheelFrontLeft);
            RightFrontWheelWidget.RefreshCarData(_model.Chassis.WheelFrontRight);
            LeftRearWheelWidget.RefreshCarData(_model.Chassis.WheelRearLeft);
            RightRearWheelWidget.RefreshCarData(_model.Chassis.WheelRearRight);
            GasolineWidget.RefreshCarData(_model.GasTank);
            // The body condition widget and the body colour widget both read the same body
            // controller.
            BodyWidget.RefreshCarData(_model.BodyController);
            BodyColorWidget.RefreshCarData(_model.BodyController);
        }
    }
}
