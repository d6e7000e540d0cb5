using System;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    /// <summary>
    /// The saved state of a rebel base: how many guards it has left and when it was last stocked.
    /// </summary>
    public class RebelBaseSaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "rebel_base";

        public int AvailableUnitsCount { get; set; }

        public DateTime LastSpawnTime { get; set; }

        public RebelBaseSaveModelComponent()
        {
            TypeName = StringName;
        }

        public RebelBaseSaveModelComponent(JSONObject json) : this()
        {
            AvailableUnitsCount = json.GetIntField("AvailableUnitsCount");
            LastSpawnTime = json.GetDateTimeField("LastSpawnTime");
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("AvailableUnitsCount", AvailableUnitsCount);
            json.AddField("LastSpawnTime", LastSpawnTime);
            return json;
        }
    }
}
