/*
 * Stores one craft in progress and round-trips it through JSON with the property names as keys. It
 * holds the item name, the amount, the seconds elapsed and a speed coefficient.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.Player
{
    /// <summary>
    /// A craft in progress: the item, how many, and the craft seconds already done.
    /// </summary>
    public class CurrentCraftSaveModel
    {
        public string ItemName { get; set; }
        public int ItemAmount { get; set; }
        public float ElapsedTime { get; set; }
        public float SpeedCoeff { get; set; }

        public CurrentCraftSaveModel()
        {
        }

        /// <summary>
        /// Expects a non-null object. PlayerSaveModel only calls this constructor when a
        /// "CurrentCraft" field exists, and reads the values back under the same keys
        /// GetSerializedJson writes.
        /// </summary>
        public CurrentCraftSaveModel(JSONObject json)
        {
            ItemName = json.GetStringField("ItemName");
            ItemAmount = json.GetIntField("ItemAmount");
            ElapsedTime = json.GetFloatField("ElapsedTime");
            SpeedCoeff = json.GetFloatField("SpeedCoeff");
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("ItemName", ItemName);
            json.AddField("ItemAmount", ItemAmount);
            json.AddField("ElapsedTime", ElapsedTime);
            json.AddField("SpeedCoeff", SpeedCoeff);
            return json;
        }
    }
}
