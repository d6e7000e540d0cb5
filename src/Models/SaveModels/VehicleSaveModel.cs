/*
 * Converts a vehicle's saved state to and from a JSONObject. The JSON constructor reads the keys
 * that GetSerializedJson writes, so the two must change together. Optional parts are written only
 * when set, and read only when their key is present.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    /// <summary>
    /// The saved state of a vehicle: its template's name, the scene and the position and rotation it
    /// stands at, and a car's fuel slot, trunk, body condition and colour and part slots (a boat has
    /// none of them: its FuelSlot, Trunk and PartSlots are null).
    /// </summary>
    public class VehicleSaveModel
    {
        public string Name { get; set; }
        public string SceneName { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public ItemHolderSlotSaveModel FuelSlot { get; set; }
        public InventoryBaseSaveModel Trunk { get; set; }
        public float BodyCondition { get; set; }
        public Color BodyColor { get; set; }
        public List<ItemHolderSlotSaveModel> PartSlots { get; set; }

        public VehicleSaveModel()
        {
        }

        public VehicleSaveModel(JSONObject json)
        {
            Name = json.GetStringField("Name");
            SceneName = json.GetStringField("SceneName");
            // Position and Rotation are read from three-number arrays; a missing key gives
            // Vector3.zero.
            Position = json.GetVector3Field("Position");
            Rotation = json.GetVector3Field("Rotation");
            if (json.HasField("FuelSlot"))
            {
                FuelSlot = new ItemHolderSlotSaveModel(json["FuelSlot"]);
            }

            if (json.HasField("Trunk"))
            {
                Trunk = new InventoryBaseSaveModel(json["Trunk"]);
            }

            // PartSlots is the key that marks a car's body data, so BodyCondition and BodyColor
            // are read only with it; without it they stay at their type defaults.
            if (json.HasField("PartSlots"))
            {
                BodyCondition = json.GetFloatField("BodyCondition");
                BodyColor = json.GetColorField("BodyColor");
                PartSlots = json.GetListField("PartSlots", slot => new ItemHolderSlotSaveModel(slot));
            }
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("Name", Name);
            json.AddField("SceneName", SceneName);
            json.AddField("Position", Position);
            json.AddField("Rotation", Rotation);
            if (FuelSlot != null)
            {
                json.AddField("FuelSlot", FuelSlot.GetSerializedJson());
            }

            if (Trunk != null)
            {
                json.AddField("Trunk", Trunk.GetSerializedJson());
            }

            // The body fields are written under the same condition the constructor reads them, so
            // a body condition or colour set on a model whose PartSlots is null is not saved.
            if (PartSlots != null)
            {
                json.AddField("BodyCondition", BodyCondition);
                json.AddField("BodyColor", BodyColor);
                json.AddListField("PartSlots", PartSlots, slot => slot.GetSerializedJson());
            }

            return json;
        }
    }
}
