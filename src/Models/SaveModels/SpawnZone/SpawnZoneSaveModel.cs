/*
 * Saves one spawn zone: its id, spawn time, placer kind, whether the player explored it and its
 * placers. PlacersType decides, on load, which placer class each JSON entry becomes, so it is read
 * before the list.
 */
using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels.SpawnZone
{
    /// <summary>
    /// The saved state of one spawn zone, found again by ZoneId. PlacersType names the kind of its
    /// placers: "Resource" (producers and world items) or "LifeForm" (creatures and fish).
    /// </summary>
    public class SpawnZoneSaveModel
    {
        public const string ResourcePlacers = "Resource";
        public const string LifeFormPlacers = "LifeForm";

        public string ZoneId { get; set; }
        public DateTime SpawnTime { get; set; }
        public string PlacersType { get; set; }
        public bool ExploredByPlayer { get; set; }
        public List<PlacerBaseSaveModel> PlacerSaveModels { get; set; }

        public SpawnZoneSaveModel()
        {
            PlacerSaveModels = new List<PlacerBaseSaveModel>();
        }

        public SpawnZoneSaveModel(JSONObject json)
        {
            ZoneId = json.GetStringField("ZoneId");
            SpawnTime = json.GetDateTimeField("SpawnTime");
            PlacersType = json.GetStringField("PlacersType");
            ExploredByPlayer = json.GetBoolField("ExploredByPlayer");

            // "LifeForm" gives LifeFormPlacerSaveModel; any other string, including "Resource",
            // gives ResourcePlacerSaveModel. A null from GetListField becomes an empty list. For
            // example, PlacersType "LifeForm" with two entries yields two LifeFormPlacerSaveModel
            // objects, each with Health read.
            PlacerSaveModels = json.GetListField("PlacerSaveModels", placer => PlacersType == LifeFormPlacers
                ? (PlacerBaseSaveModel)new LifeFormPlacerSaveModel(placer)
                : new ResourcePlacerSaveModel(placer)) ?? new List<PlacerBaseSaveModel>();
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("ZoneId", ZoneId);
            json.AddField("SpawnTime", SpawnTime);
            json.AddField("PlacersType", PlacersType);
            json.AddField("ExploredByPlayer", ExploredByPlayer);
            // Each placer serializes through its virtual GetSerializedJson, so subclass fields
            // such as Health or Products are written too.
            json.AddListField("PlacerSaveModels", PlacerSaveModels, placer => placer.GetSerializedJson());
            return json;
        }
    }
}
