using System;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    /// <summary>
    /// The saved state of a loot point: whether it was looted and when it was last opened.
    /// </summary>
    public class LootPointSaveModel : ComponentOfSaveModel
    {
        public const string StringName = "loot_point";

        public bool Looted { get; set; }

        public DateTime LastOpentTime { get; set; }

        public LootPointSaveModel()
        {
            TypeName = StringName;
        }

        public LootPointSaveModel(JSONObject json) : this()
        {
            Looted = json.GetBoolField("Looted");
            LastOpentTime = json.GetDateTimeField("LastOpentTime");
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("Looted", Looted);
            json.AddField("LastOpentTime", LastOpentTime);
            return json;
        }
    }
}
