using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.Player
{
    /// <summary>
    /// The saved state of a backpack the player left in the world: when it was dropped, the scene
    /// and position it lies at, and its items.
    /// </summary>
    public class PlayerWorldBagSaveModel
    {
        public DateTime PlaceTime { get; set; }
        public string SceneName { get; set; }
        public Vector3 Position { get; set; }
        public List<ItemHolderSaveModel> SavedItems { get; set; }

        public PlayerWorldBagSaveModel()
        {
        }

        public PlayerWorldBagSaveModel(JSONObject json)
        {
            PlaceTime = json.GetDateTimeField("PlaceTime");
            SceneName = json.GetStringField("SceneName");
            Position = json.GetVector3Field("Position");
            SavedItems = json.GetListField("SavedItems", item => new ItemHolderSaveModel(item)) ?? new List<ItemHolderSaveModel>();
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("PlaceTime", PlaceTime);
            json.AddField("SceneName", SceneName);
            json.AddField("Position", Position);
            json.AddListField("SavedItems", SavedItems, item => item.GetSerializedJson());
            return json;
        }
    }
}
