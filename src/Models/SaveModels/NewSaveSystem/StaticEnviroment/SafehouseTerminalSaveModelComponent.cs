/*
 * Saves a safe-house terminal's fuel slot as a nested item-slot model under the
 * "safehouse_terminal" type name.
 */
namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    /// <summary>
    /// The saved state of a safe-house terminal: only its fuel slot.
    /// </summary>
    public class SafehouseTerminalSaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "safehouse_terminal";

        public ItemHolderSlotSaveModel FuelSlotSaveModel { get; set; }

        public SafehouseTerminalSaveModelComponent()
        {
            TypeName = StringName;
        }

        public SafehouseTerminalSaveModelComponent(JSONObject json) : this()
        {
            FuelSlotSaveModel = new ItemHolderSlotSaveModel(json["FuelSlotSaveModel"]);
        }

        /// <summary>
        /// Builds the JSON from a new object and writes TypeName itself instead of calling the base
        /// serializer. The result therefore holds two keys: TypeName and FuelSlotSaveModel.
        /// </summary>
        public override JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("TypeName", TypeName);
            json.AddField("FuelSlotSaveModel", FuelSlotSaveModel.GetSerializedJson());
            return json;
        }
    }
}
