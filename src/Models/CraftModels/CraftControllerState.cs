/*
 * Two states: setting up a craft, or a craft in progress.
 */
namespace Models.CraftModels
{
    public enum CraftControllerState
    {
        CraftSettings,
        CraftInProgress
    }
}
