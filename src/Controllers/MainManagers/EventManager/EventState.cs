/*
 * The stages that an in-game event's state can be in.
 */
namespace Controllers.MainManagers.EventManager
{
    public enum EventState
    {
        Disabled,
        Starting,
        InProgress,
        Wait
    }
}
