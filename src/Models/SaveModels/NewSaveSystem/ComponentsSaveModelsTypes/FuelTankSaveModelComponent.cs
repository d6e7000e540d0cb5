using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    /// <summary>
    /// The saved state of a fuel tank: the id of the power unit it is linked to ("none" when it is
    /// not) and its gasoline cell slot.
    /// </summary>
    public class FuelTankSaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "fuel_tank";

        public string EcuId { get; set; }

        public ItemHolderSlotSaveModel FuelCellSlot { get; set; }

        public FuelTankSaveModelComponent()
        {
            TypeName = StringName;
        }

        public FuelTankSaveModelComponent(JSONObject json) : this()
        {
            EcuId = json.GetStringField("EcuId");
            FuelCellSlot = new ItemHolderSlotSaveModel(json["FuelCellSlot"]);
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("EcuId", EcuId);
            json.AddField("FuelCellSlot", FuelCellSlot.GetSerializedJson());
            return json;
        }
    }
}
