using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    /// <summary>
    /// The saved state of a vehicle: its template's name, the scene and the position and rotation it
    /// stands at, and a car's fuel slot and trunk (null for a boat).
    /// </summary>
    public class VehicleSaveModel
    {
        public string Name { get; set; }
        public string SceneName { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public ItemHolderSlotSaveModel FuelSlot { get; set; }
        public InventoryBaseSaveModel Trunk { get; set; }

        public VehicleSaveModel()
        {
        }

        public VehicleSaveModel(JSONObject json)
        {
            Name = json.GetStringField("Name");
            SceneName = json.GetStringField("SceneName");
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

            return json;
        }
    }
}
