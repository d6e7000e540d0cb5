using UnityEngine;

namespace Controllers.World.Wheather
{
    /// <summary>
    /// Rain that fades in, holds and fades out over the seconds it is given: it shows the rain
    /// object and plays the looped rain sound, and darkens the sky by its intensity while it lasts.
    /// </summary>
    public class NormalRainWeatherEvent : BaseWeatherEvent
    {
        private WeatherManager _weatherManager;
        private float _intensity;
        private float _startTime;
        private float _duration;
        private float _endTime;
        private float _timer;

        /// <summary>
        /// The intensity is the share of cloud and light taken by the rain (0 to 1); the times are
        /// seconds of fading in, of full rain and of fading out.
        /// </summary>
        public void Initialize(float intensity, int startTime, int duration, int endTime)
        {
            _weatherManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager
                .WorldEnvironmentController.NatureEnvironmentController.WeatherManager;
            _intensity = intensity;
            _startTime = startTime;
            _duration = duration;
            _endTime = endTime;
            _timer = 0f;
            Status = WeatherStatus.Starting;
        }

        public override void ManualUpdate(float dayNightCyclePercent)
        {
            if (Status == WeatherStatus.Stopped)
            {
                return;
            }

            if (_timer == 0f)
            {
                StartRain();
            }

            _timer += Time.deltaTime;

            // The strength of the rain from 0 to 1 over its three phases.
            float strength;
            if (_timer < _startTime)
            {
                Status = WeatherStatus.Starting;
                strength = _timer / _startTime;
            }
            else if (_timer < _startTime + _duration)
            {
                Status = WeatherStatus.Running;
                strength = 1f;
            }
            else if (_timer < _startTime + _duration + _endTime)
            {
                Status = WeatherStatus.Ending;
                strength = 1f - (_timer - _startTime - _duration) / _endTime;
            }
            else
            {
                StopRain();
                return;
            }

            ApplyStrength(strength * _intensity);
        }

        private void StartRain()
        {
            _weatherManager.RainObject.SetActive(true);
            if (_weatherManager.RainParticleSystem != null)
            {
                _weatherManager.RainParticleSystem.Play();
            }

            SoundManager.Instance.PlayAtmoshere("rain_looped", _startTime);
        }

        private void StopRain()
        {
            ApplyStrength(0f);
            if (_weatherManager.RainParticleSystem != null)
            {
                _weatherManager.RainParticleSystem.Stop();
            }

            _weatherManager.RainObject.SetActive(false);
            SoundManager.Instance.StopAtmosphere("rain_looped", 0);
            Status = WeatherStatus.Stopped;
        }

        /// <summary>
        /// Clouds thicken and the light of the day and the night dims with the rain's strength.
        /// </summary>
        private void ApplyStrength(float strength)
        {
            var sky = _weatherManager.SkyController;
            sky.Clouds.Coverage = Mathf.Lerp(0.1f, 1f, strength);
            sky.Clouds.Opacity = Mathf.Lerp(0.2f, 1f, strength);
            sky.Day.LightIntensity = _weatherManager.DayLightIntens * (1f - strength);
            sky.Night.LightIntensity = _weatherManager.NightLightIntens * (1f - strength);
        }
    }
}
