/*
 * Stores an inventory's slot list as JSON and keeps each slot's position by writing a JSON null
 * for an empty slot instead of dropping it.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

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
            // A JSON null reads back as a null slot, so a slot that is empty at index 3 on save is
            // still empty at index 3 after loading.
            Slots = json.GetListField("Slots", slot => slot.IsNull ? null : new ItemHolderSaveModel(slot));
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddListField("Slots", Slots, slot => slot == null ? new JSONObject(JSONObject.Type.NULL) : slot.GetSerializedJson());
            return json;
        }
    }
}
