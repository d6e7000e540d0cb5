namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    /// <summary>
    /// The kinds of location modifier that a waking location publishes.
    /// </summary>
    public enum LocationModifierType
    {
        RebelBase
    }
}
