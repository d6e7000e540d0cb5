/*
 * Round-trips the player's health, hunger, thirst, energy and oxygen level as floats under keys
 * that match the property names. PlayerSaveModel nests it under "PlayerStats".
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.Player
{
    /// <summary>
    /// The current values of the player's live stats.
    /// </summary>
    public class PlayerStatsSaveModel
    {
        public float Health { get; set; }
        public float Hunger { get; set; }
        public float Thirst { get; set; }
        public float Energy { get; set; }
        public float O2Level { get; set; }

        public PlayerStatsSaveModel()
        {
        }

        /// <summary>
        /// Nothing is clamped or range-checked here; values load exactly as read, so any limits are
        /// left to the code that uses them.
        /// </summary>
        public PlayerStatsSaveModel(JSONObject json)
        {
            Health = json.GetFloatField("Health");
            Hunger = json.GetFloatField("Hunger");
            Thirst = json.GetFloatField("Thirst");
            Energy = json.GetFloatField("Energy");
            O2Level = json.GetFloatField("O2Level");
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("Health", Health);
            json.AddField("Hunger", Hunger);
            json.AddField("Thirst", Thirst);
            json.AddField("Energy", Energy);
            json.AddField("O2Level", O2Level);
            return json;
        }
    }
}
