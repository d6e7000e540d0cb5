namespace Controllers.World.Wheather
{
    /// <summary>
    /// A weather event that the weather manager drives each frame until its Status is Stopped.
    /// </summary>
    public abstract class BaseWeatherEvent
    {
        public WeatherStatus Status { get; protected set; }

        /// <summary>
        /// Called by the weather manager each frame with the smoothed day/night cycle value.
        /// </summary>
        public abstract void ManualUpdate(float dayNightCyclePercent);
    }
}
