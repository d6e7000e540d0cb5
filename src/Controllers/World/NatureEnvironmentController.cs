/*
 * Creates the sky time controller and the weather manager as components on this GameObject,
 * creates a temperature controller, and sets up every water volume found in the scene. After that,
 * it advances sky time and weather on each ManualUpdate; the temperature controller is only
 * created here and is not updated by this class. ManualUpdate does nothing until Initialize has
 * finished.
 */
using Controllers.World.Temperature;
using Controllers.World.Water;
using Controllers.World.Wheather;
using UnityEngine;

namespace Controllers.World
{
    public class NatureEnvironmentController : MonoBehaviour
    {
        private GameManager _gameManager;
        private bool _initialized;

        public SkyTimeChangeController SkyTimeChangeController
        {
            get;
            private set;
        }
        public WeatherManager WeatherManager { get; private set; }
        public LevelTemperatureController LevelTemperatureController { get; private set; }

        public void Initialize()
        {
            _gameManager = GameManager.Instance;
            // Added to this same GameObject, so a second Initialize would add a second copy of
            // each component.
            SkyTimeChangeController = gameObject.AddComponent<SkyTimeChangeController>();
            SkyTimeChangeController.Initialize();

            WeatherManager = gameObject.AddComponent<WeatherManager>();
            WeatherManager.Initialize();

            LevelTemperatureController = new LevelTemperatureController();

            InitializeWater();

            // Set last, so ManualUpdate never runs against half-created controllers.
            _initialized = true;
        }

        private void InitializeWater()
        {
            // Finds only the water volumes loaded at this moment; volumes that appear later are
            // not set up here.
            WaterVolumeController[] waterVolumeControllers = FindObjectsOfType<WaterVolumeController>();
            // Quality is read once from the current graphics preset and applied to every volume
            // found.
            int quality = _gameManager.DataManager.ResourcesManager.SettingsManager.CurrentPreset.GraphicsSettings.WaterQuality;

            foreach (WaterVolumeController waterVolumeController in waterVolumeControllers) {
                waterVolumeController.Initialize();
                waterVolumeController.SetWaterQuality(quality);
            }
        }

        public void ManualUpdate(float deltaTime)
        {
            if (!_initialized)
                return;

            SkyTimeChangeController.ManualUpdate(deltaTime);
            WeatherManager.ManualUpdate(deltaTime);
        }
    }
}
