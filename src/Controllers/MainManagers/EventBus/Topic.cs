/*
 * The topics that EventBus messages are published on; each topic has its own subscriber list.
 */
namespace Controllers.MainManagers.EventBus
{
    public enum Topic
    {
        ConstructionRestoreFinished,
        CraftFinished,
        EnvironmentChanged,
        ItemHolderSelected,
        KilledByPlayer,
        OnResourceMining,
        PlayerExperienceUpdate,
        PlayerLevelUpdate,
        RatingUpdate,
        ZoneStateUpdate
    }
}
