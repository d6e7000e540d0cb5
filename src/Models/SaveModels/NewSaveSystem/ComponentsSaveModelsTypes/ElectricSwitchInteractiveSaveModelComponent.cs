namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    /// <summary>
    /// The saved state of a wall switch: only that it is there.
    /// </summary>
    public class ElectricSwitchInteractiveSaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "electric_switch";

        public ElectricSwitchInteractiveSaveModelComponent()
        {
            TypeName = StringName;
        }
    }
}
