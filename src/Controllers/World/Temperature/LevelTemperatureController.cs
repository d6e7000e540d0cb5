namespace Controllers.World.Temperature
{
    /// <summary>
    /// The temperature of a level with sky and weather; the nature controller makes one for its
    /// level.
    /// </summary>
    public class LevelTemperatureController
    {
    }
}
