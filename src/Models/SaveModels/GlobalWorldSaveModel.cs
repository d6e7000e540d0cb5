/*
 * Saves and loads the global world state as one JSON object whose field names match the property
 * names. GetSerializedJson and the JSON constructor must therefore add and read the same keys.
 */
using System.Collections.Generic;
using Models.SaveModels.Player;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    /// <summary>
    /// Where the player is in the global world: the scene, and the position and rotation in it;
    /// the backpacks the player left in the world; and the vehicles.
    /// </summary>
    public class GlobalWorldSaveModel
    {
        public string PlayerScene { get; set; }
        public Vector3 PlayerPosition { get; set; }
        public Vector3 PlayerRotation { get; set; }
        public List<PlayerWorldBagSaveModel> PlayerBags { get; set; }
        public List<VehicleSaveModel> Vehicles { get; set; }

        public GlobalWorldSaveModel()
        {
            PlayerBags = new List<PlayerWorldBagSaveModel>();
            Vehicles = new List<VehicleSaveModel>();
        }

        /// <summary>
        /// This constructor does not chain to this(), so each list falls back to its own empty list
        /// when the read gives null, and callers can add to either without checking.
        /// </summary>
        public GlobalWorldSaveModel(JSONObject json)
        {
            PlayerScene = json.GetStringField("PlayerScene");
            PlayerPosition = json.GetVector3Field("PlayerPosition");
            PlayerRotation = json.GetVector3Field("PlayerRotation");
            PlayerBags = json.GetListField("PlayerBags", bag => new PlayerWorldBagSaveModel(bag)) ?? new List<PlayerWorldBagSaveModel>();
            Vehicles = json.GetListField("Vehicles", vehicle => new VehicleSaveModel(vehicle)) ?? new List<VehicleSaveModel>();
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("PlayerScene", PlayerScene);
            json.AddField("PlayerPosition", PlayerPosition);
            json.AddField("PlayerRotation", PlayerRotation);
            // Bags and vehicles are written through their own GetSerializedJson, so each element
            // type keeps its own field names.
            json.AddListField("PlayerBags", PlayerBags, bag => bag.GetSerializedJson());
            json.AddListField("Vehicles", Vehicles, vehicle => vehicle.GetSerializedJson());
            return json;
        }
    }
}
