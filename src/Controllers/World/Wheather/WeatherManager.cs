/*
 * Owns the sky and rain visuals for a level: Initialize reads the sky controller from the main
 * game logic, copies the day and night light intensities, spawns a hidden rain object and sets
 * default cloud values. ManualUpdate then runs each frame: it copies the sky fog colour to the
 * player camera effects, drives at most one weather event with the smooth day-night percent, and
 * keeps the rain object 15 units above the player. Weather events arrive from outside through
 * AddWeatherEvent. If no sky controller is found, Initialize stops early and ManualUpdate does
 * nothing.
 */
using Controllers.MainManagers;
using UnityEngine;

namespace Controllers.World.Wheather
{
    public class WeatherManager : MonoBehaviour
    {
        //Environment
        private MainGameLogicManager _mainGameLogic;

        //Weather
        private Transform _rainPlace;

        //Events
        private BaseWeatherEvent _currentEvent;

        public TOD_Sky SkyController { get; private set; }

        public GameObject RainObject { get; private set; }

        public ParticleSystem RainParticleSystem { get; private set; }

        // Параметры освещенности 
        public float DayLightIntens;

        public float NightLightIntens;

        /// <summary>
        /// Устанавливает переменные для дальнейшей работы с клиента управления
        /// </summary>
        public void Initialize()
        {
            //Environment
            _mainGameLogic = GameManager.Instance.DataManager.MainGameLogic;
            SkyController = _mainGameLogic.LevelManager.WorldEnvironmentController.NatureEnvironmentController.SkyTimeChangeController.SkyController;
            if (SkyController == null)
            {
                // Leaving here also skips the rain setup, so RainObject and _rainPlace stay null;
                // ManualUpdate's own null check on SkyController keeps it from touching them.
                return;
            }
            DayLightIntens = SkyController.Day.LightIntensity;
            NightLightIntens = SkyController.Night.LightIntensity;
            //Rain

            RainObject = AssetResourcesManager.InstantiateFromReference("Rain",gameObject,false);
            _rainPlace = RainObject.transform;
            RainParticleSystem = RainObject.GetComponentInChildren<ParticleSystem>();

            SkyController.Clouds.Brightness = 1f;
            SkyController.Clouds.Coverage = 0.1f;
            SkyController.Clouds.Opacity = 0.2f;
            SkyController.Clouds.Size = 3f;

            // Rain starts hidden; ManualUpdate only moves it and does not show it.
            _rainPlace.gameObject.SetActive(false);

            var flare = SkyController.gameObject.GetComponentInChildren<LensFlare>();
            if (flare != null)
            {
                flare.enabled = true;
            }
        }

        /// <summary>
        /// Обновляет класс и его компоненты в соответствии с игровыми перемемнными
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            if (SkyController == null)
            {
                return;
            }
            _mainGameLogic.LevelManager.Player.PlayerCameraFxController.SetFogColor(SkyController.FogColor);
            //Обновление эвента
            if (_currentEvent != null)
            {
                // An event seen as Stopped is dropped on this frame without a further update; an
                // event with any other status gets the smooth cycle percent.
                if (_currentEvent.Status == WeatherStatus.Stopped) _currentEvent = null;
                else _currentEvent.ManualUpdate(GameTimeController.Instance.GetDayNightCycleSmoothPercent());
            }

            //Позиционирование дождя
            var pos = _mainGameLogic.LevelManager.Player.CachedTransform.position;
            pos.y += 15;
            _rainPlace.position = pos;
        }


        #region Weather events

        public void AddWeatherEvent(BaseWeatherEvent weatherEvent)
        {
            // Replaces any running event; there is no queue, so only the most recently added event
            // is updated.
            _currentEvent = weatherEvent;
        }

        #endregion

        private void OnDestroy()
        {
            SoundManager.Instance.StopAtmosphere("rain_looped", 0);
            Destroy(RainObject);
            StopAllCoroutines();
        }

    }
}
