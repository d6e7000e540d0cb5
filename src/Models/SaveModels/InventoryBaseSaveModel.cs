using System.Collections.Generic;

namespace Models.SaveModels
{
    /// <summary>
    /// An inventory's slots in order; an empty slot is saved as null.
    /// </summary>
    public class InventoryBaseSaveModel
    {
        public List<ItemHolderSaveModel> Slots { get; private set; }

        public InventoryBaseSaveModel(List<ItemHolderSaveModel> slots)
        {
            Slots = slots;
        }

        public InventoryBaseSaveModel(JSONObject json)
        {
            Slots = new List<ItemHolderSaveModel>();
            foreach (var slot in json["Slots"].list)
            {
                Slots.Add(slot.IsNull ? null : new ItemHolderSaveModel(slot));
            }
        }

        public JSONObject GetSerializedJson()
        {
            var slots = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var slot in Slots)
            {
                slots.list.Add(slot == null ? new JSONObject(JSONObject.Type.NULL) : slot.GetSerializedJson());
            }

            var json = new JSONObject();
            json.AddField("Slots", slots);
            return json;
        }
    }
}
