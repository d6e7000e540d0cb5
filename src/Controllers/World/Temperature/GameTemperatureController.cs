namespace Controllers.World.Temperature
{
    /// <summary>
    /// The air temperature: the current month's.
    /// </summary>
    public class GameTemperatureController
    {
        public int GetCurrentTemperature()
        {
            return GameTimeController.Instance.GetCurrentMonthData().Temperature;
        }
    }
}
