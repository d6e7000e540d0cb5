using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    /// <summary>
    /// The saved state of a process that burns fuel (the fireplace): whether it runs, the fuel item
    /// burning and how long it has burnt, and when it was saved, so the time until the next load
    /// counts.
    /// </summary>
    public class ConversionSaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "conversion";

        public bool OnProgress { get; set; }

        public string ItemFuel { get; set; }

        public float CurrentFuelBurnTime { get; set; }

        /// <summary>
        /// The local time of the save, as DateTime.ToString("o") writes it.
        /// </summary>
        public string SaveTime { get; set; }

        public ConversionSaveModelComponent()
        {
            TypeName = StringName;
        }

        public ConversionSaveModelComponent(JSONObject json) : this()
        {
            OnProgress = json.GetBoolField("OnProgress");
            ItemFuel = json.GetStringField("ItemFuel");
            CurrentFuelBurnTime = json.GetFloatField("CurrentFuelBurnTime");
            SaveTime = json.GetStringField("SaveTime");
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("OnProgress", OnProgress);
            json.AddField("ItemFuel", ItemFuel);
            json.AddField("CurrentFuelBurnTime", CurrentFuelBurnTime);
            json.AddField("SaveTime", SaveTime);
            return json;
        }
    }
}
