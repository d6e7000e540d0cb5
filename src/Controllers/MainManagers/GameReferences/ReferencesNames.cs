namespace Controllers.MainManagers.GameReferences
{
    /// <summary>
    /// The names of the data sets that the references file holds.
    /// </summary>
    public enum ReferencesNames
    {
        PrePlacedBuildings,
        SaveGameTest
    }
}
