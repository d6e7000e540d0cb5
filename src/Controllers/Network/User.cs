/*
 * Holds the saved game as one string and turns it to and from a JSON object under the SaveData
 * field, so a JSON made by GetSerializedJson reads back to the same string.
 */
using Tools.WorkWithFiles;

namespace Controllers.Network
{
    /// <summary>
    /// The user's data: the saved game, compressed and encrypted.
    /// </summary>
    public class User
    {
        public string SaveData { get; set; }

        public User(string json)
        {
            var data = new JSONObject(json);
            // A null JSON object, or a field that reads as null, leaves SaveData empty rather than
            // null.
            SaveData = data.IsNull ? string.Empty : data.GetStringField("SaveData") ?? string.Empty;
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("SaveData", SaveData);
            return json;
        }
    }
}
