/*
 * Saves a static loot point's storage contents as a nested inventory model, tagged
 * "static_loot_point".
 */
namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    /// <summary>
    /// The saved state of a static loot point: the contents of its storage.
    /// </summary>
    public class StaticLootPointSaveModel : ComponentOfSaveModel
    {
        public const string StringName = "static_loot_point";

        public InventoryBaseSaveModel InventorySaveModel { get; set; }

        public StaticLootPointSaveModel()
        {
            TypeName = StringName;
        }

        /// <summary>
        /// Chaining to the parameterless constructor sets TypeName first. The inventory is then
        /// rebuilt from the "InventorySaveModel" entry, and serializing later needs it to be
        /// non-null.
        /// </summary>
        public StaticLootPointSaveModel(JSONObject json) : this()
        {
            InventorySaveModel = new InventoryBaseSaveModel(json["InventorySaveModel"]);
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("InventorySaveModel", InventorySaveModel.GetSerializedJson());
            return json;
        }
    }
}
