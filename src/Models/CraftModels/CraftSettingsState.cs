/*
 * Whether a craft can start, or what it still needs.
 */
namespace Models.CraftModels
{
    public enum CraftSettingsState
    {
        Ok,
        NeedWorkbench,
        NotEnoughResources
    }
}
