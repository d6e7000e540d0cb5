/*
 * Sets up and ticks the level's environment controllers: the ambient sound manager always, and the
 * nature controller only when the level data holds skybox and weather content. It also listens for
 * the start of each game day and may then hand a new rain event to the weather manager.
 */
using Controllers.GameScenesManagement;
using Controllers.World.Wheather;
using UnityEngine;

namespace Controllers.World
{
    public class WorldEnvironmentController : MonoBehaviour {

        //Вспомогательные переменные
        private bool _initialized;
        

        public NatureEnvironmentController NatureEnvironmentController { get; private set; }
        public WorldAmbientSoundsManager AmbientSoundManager { get; private set; }


        public void Initialize(GameSceneData levelData)
        {
            AmbientSoundManager = gameObject.AddComponent<WorldAmbientSoundsManager>();
            AmbientSoundManager.Initialize();
            if (levelData.GetLevelContent(LevelContentType.SkyboxAndWeather) != null)
            {
                NatureEnvironmentController = gameObject.AddComponent<NatureEnvironmentController>();
                NatureEnvironmentController.Initialize();
            }
            
            // OnDestroy unsubscribes this handler so the time controller stops calling a destroyed
            // object.
            GameTimeController.Instance.OnNewDayStartAction += OnNewDayStart;
            _initialized = true;
        }

        public void ManualUpdate(float delta)
        {
            if (!_initialized)
            {
                return;
            }

            AmbientSoundManager.ManualUpdate(delta);

            if (NatureEnvironmentController != null)
            {
                NatureEnvironmentController.ManualUpdate(delta);
            }
            
        }

        private void OnNewDayStart()
        {
            if (NatureEnvironmentController == null)
            {
                return;
            }
            
            var monthData = GameTimeController.Instance.GetCurrentMonthData();

            // RainChance is read as a percent, so a value of 25 gives rain on roughly one day in
            // four. The float range gives 0.1 to 0.6, and the integer Random.Range calls exclude
            // their upper bound, so they give 30–59, 120–239 and 30–59.
            if (Random.Range(0f,100f) < monthData.RainChance &&
                NatureEnvironmentController.WeatherManager != null)
            {
                var rainEvent = new NormalRainWeatherEvent();
                rainEvent.Initialize(Random.Range(0.1f, 0.6f),
                    Random.Range(30, 60),
                    Random.Range(120, 240),
                    Random.Range(30, 60));
                NatureEnvironmentController.WeatherManager.AddWeatherEvent(rainEvent);
            }
        }

        private void OnDestroy()
        {
            if (GameTimeController.Instance != null)
            {
                GameTimeController.Instance.OnNewDayStartAction -= OnNewDayStart;
            }
        }
    }
}
