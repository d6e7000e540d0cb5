namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    /// <summary>
    /// The saved state of a plain lamp: only that it is there, as its light follows the power.
    /// </summary>
    public class ElectricHomeLampInteractiveSaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "electric_home_lamp";

        public ElectricHomeLampInteractiveSaveModelComponent()
        {
            TypeName = StringName;
        }
    }
}
