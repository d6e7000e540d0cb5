using System.Collections.Generic;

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
            Items = itemNames.ConvertAll(name => new ItemBaseSaveModel(name));
        }

        public ListItemBaseSaveModel(JSONObject json)
        {
            Items = new List<ItemBaseSaveModel>();
            foreach (var name in json["Items"].list)
            {
                Items.Add(new ItemBaseSaveModel(name.str));
            }
        }

        public JSONObject GetSerializedJson()
        {
            var names = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var item in Items)
            {
                names.list.Add(new JSONObject(JSONObject.Type.STRING) { str = item.ItemName });
            }

            var json = new JSONObject();
            json.AddField("Items", names);
            return json;
        }
    }
}
