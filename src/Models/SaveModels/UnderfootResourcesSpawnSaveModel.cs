using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    /// <summary>
    /// The underfoot spawner's counts of items still to give by item name, and when they were
    /// saved, so time away refills them on load.
    /// </summary>
    public class UnderfootResourcesSpawnSaveModel
    {
        public DateTime SaveTime { get; set; }
        public Dictionary<string, int> RemainingAmountResources { get; set; }

        public UnderfootResourcesSpawnSaveModel()
        {
            RemainingAmountResources = new Dictionary<string, int>();
        }

        public UnderfootResourcesSpawnSaveModel(JSONObject json)
        {
            SaveTime = json.GetDateTimeField("SaveTime");
            RemainingAmountResources = json.GetField("RemainingAmountResources").ConvertToDictStringInt();
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("SaveTime", SaveTime);

            var remaining = new JSONObject();
            foreach (var pair in RemainingAmountResources)
            {
                remaining.AddField(pair.Key, pair.Value);
            }

            json.AddField("RemainingAmountResources", remaining);
            return json;
        }
    }
}
