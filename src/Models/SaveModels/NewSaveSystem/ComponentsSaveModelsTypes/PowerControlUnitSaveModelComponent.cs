using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    /// <summary>
    /// The saved state of a power control unit: its id, by which the fuel tanks find it again after
    /// a load, and how long the cell it burns has burnt.
    /// </summary>
    public class PowerControlUnitSaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "power_control_unit";

        public string Id { get; set; }

        public float CurrentCellBurnTime { get; set; }

        public PowerControlUnitSaveModelComponent()
        {
            TypeName = StringName;
        }

        public PowerControlUnitSaveModelComponent(JSONObject json) : this()
        {
            Id = json.GetStringField("Id");
            CurrentCellBurnTime = json.GetFloatField("CurrentCellBurnTime");
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("Id", Id);
            json.AddField("CurrentCellBurnTime", CurrentCellBurnTime);
            return json;
        }
    }
}
