using Tools.WorkWithFiles;

namespace Controllers.World
{
    /// <summary>
    /// A month of the game's calendar: its name key, the chance of rain on a day in percent, and
    /// its temperature.
    /// </summary>
    public class MonthData
    {
        public string Name { get; private set; }
        public float RainChance { get; private set; }
        public int Temperature { get; private set; }

        public MonthData(JSONObject json)
        {
            Name = json.GetStringField("name");
            RainChance = json.GetFloatField("rain_chance");
            Temperature = json.GetIntField("temperature");
        }
    }
}
