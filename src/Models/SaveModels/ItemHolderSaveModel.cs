/*
 * Holds one stack's item name, amount and condition, written and read under the same three JSON
 * keys.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    public class ItemHolderSaveModel
    {
        public string ItemName { get; set; }
        public int Amount { get; set; }
        public float Condition { get; set; }

        public ItemHolderSaveModel()
        {
        }

        /// <summary>
        /// Reads back the fields GetSerializedJson writes; the parameterless constructor leaves
        /// them for the caller to set.
        /// </summary>
        public ItemHolderSaveModel(JSONObject json)
        {
            ItemName = json.GetStringField("ItemName");
            Amount = json.GetIntField("Amount");
            Condition = json.GetFloatField("Condition");
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("ItemName", ItemName);
            json.AddField("Amount", Amount);
            json.AddField("Condition", Condition);
            return json;
        }
    }
}
