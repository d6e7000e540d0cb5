using System;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    /// <summary>
    /// The saved state of an oil refinery: the cells made and not taken, and when the cell in
    /// progress was begun, so the time until the next load counts as production.
    /// </summary>
    public class OilRefinerySaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "oil_refinery";

        public InventoryBaseSaveModel ResultInventorySaveModel { get; set; }

        public DateTime LastSpawnTime { get; set; }

        public OilRefinerySaveModelComponent()
        {
            TypeName = StringName;
        }

        public OilRefinerySaveModelComponent(JSONObject json) : this()
        {
            ResultInventorySaveModel = new InventoryBaseSaveModel(json["ResultInventorySaveModel"]);
            LastSpawnTime = json.GetDateTimeField("LastSpawnTime");
        }

        public override JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("TypeName", TypeName);
            json.AddField("ResultInventorySaveModel", ResultInventorySaveModel.GetSerializedJson());
            json.AddField("LastSpawnTime", LastSpawnTime);
            return json;
        }
    }
}
