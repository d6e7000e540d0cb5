namespace Controllers.World.Wheather
{
    /// <summary>
    /// The phase of a weather event: it comes in, holds, goes out and then stops for good.
    /// </summary>
    public enum WeatherStatus
    {
        Starting,
        Running,
        Ending,
        Stopped
    }
}
