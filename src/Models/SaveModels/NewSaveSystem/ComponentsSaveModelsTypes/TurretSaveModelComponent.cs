/*
 * Round-trips a turret's four target-kind flags, its ammo inventory and its upgrade level through
 * JSON, using keys that match the property names. Reading and writing use the same keys, so
 * renaming a key on only one side loses that value on the next load.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    /// <summary>
    /// The saved state of a turret: the kinds of target it fires at, its ammo slot and its upgrade
    /// level.
    /// </summary>
    public class TurretSaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "turret";

        public bool KillAnimalProperty { get; set; }

        public bool KillPredatorAnimalProperty { get; set; }

        public bool KillHumanoidProperty { get; set; }

        public bool KillEnemyHumanoidProperty { get; set; }

        public InventoryBaseSaveModel AmmoInventorySaveModel { get; set; }

        public int CurrentUpgradeLevel { get; set; }

        public TurretSaveModelComponent()
        {
            TypeName = StringName;
        }

        /// <summary>
        /// Chains to the parameterless constructor so TypeName is "turret" before any field is
        /// read. The ammo inventory is rebuilt as a new InventoryBaseSaveModel from the
        /// "AmmoInventorySaveModel" entry.
        /// </summary>
        public TurretSaveModelComponent(JSONObject json) : this()
        {
            KillAnimalProperty = json.GetBoolField("KillAnimalProperty");
            KillPredatorAnimalProperty = json.GetBoolField("KillPredatorAnimalProperty");
            KillHumanoidProperty = json.GetBoolField("KillHumanoidProperty");
            KillEnemyHumanoidProperty = json.GetBoolField("KillEnemyHumanoidProperty");
            AmmoInventorySaveModel = new InventoryBaseSaveModel(json["AmmoInventorySaveModel"]);
            CurrentUpgradeLevel = json.GetIntField("CurrentUpgradeLevel");
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("KillAnimalProperty", KillAnimalProperty);
            json.AddField("KillPredatorAnimalProperty", KillPredatorAnimalProperty);
            json.AddField("KillHumanoidProperty", KillHumanoidProperty);
            json.AddField("KillEnemyHumanoidProperty", KillEnemyHumanoidProperty);
            // AmmoInventorySaveModel must be set before saving, because its serializer is called
            // here with no null check.
            json.AddField("AmmoInventorySaveModel", AmmoInventorySaveModel.GetSerializedJson());
            json.AddField("CurrentUpgradeLevel", CurrentUpgradeLevel);
            return json;
        }
    }
}
