/*
 * Stores item names as a plain JSON array of strings and wraps each one in an ItemBaseSaveModel in
 * memory.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    /// <summary>
    /// A list of items by name, such as the learned blueprints.
    /// </summary>
    public class ListItemBaseSaveModel
    {
        public List<ItemBaseSaveModel> Items { get; private set; }

        public ListItemBaseSaveModel(List<string> itemNames)
        {
            // ConvertAll builds a new list, so later changes to itemNames do not reach Items.
            Items = itemNames.ConvertAll(name => new ItemBaseSaveModel(name));
        }

        public ListItemBaseSaveModel(JSONObject json)
        {
            // Each array element's str becomes one name, and the saved order is kept.
            Items = json.GetListField("Items", name => new ItemBaseSaveModel(name.str));
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddListField("Items", Items, item => new JSONObject(JSONObject.Type.STRING) { str = item.ItemName });
            return json;
        }
    }
}
