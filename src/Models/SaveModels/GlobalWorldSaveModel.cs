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

        public GlobalWorldSaveModel(JSONObject json)
        {
            PlayerScene = json.GetStringField("PlayerScene");
            PlayerPosition = json.GetVector3Field("PlayerPosition");
            PlayerRotation = json.GetVector3Field("PlayerRotation");
            PlayerBags = new List<PlayerWorldBagSaveModel>();
            var bags = json["PlayerBags"];
            if (bags != null)
            {
                foreach (var bag in bags.list)
                {
                    PlayerBags.Add(new PlayerWorldBagSaveModel(bag));
                }
            }

            Vehicles = new List<VehicleSaveModel>();
            var vehicles = json["Vehicles"];
            if (vehicles != null)
            {
                foreach (var vehicle in vehicles.list)
                {
                    Vehicles.Add(new VehicleSaveModel(vehicle));
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("PlayerScene", PlayerScene);
            json.AddField("PlayerPosition", PlayerPosition);
            json.AddField("PlayerRotation", PlayerRotation);
            var bags = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var bag in PlayerBags)
            {
                bags.list.Add(bag.GetSerializedJson());
            }

            json.AddField("PlayerBags", bags);
            var vehicles = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var vehicle in Vehicles)
            {
                vehicles.list.Add(vehicle.GetSerializedJson());
            }

            json.AddField("Vehicles", vehicles);
            return json;
        }
    }
}
