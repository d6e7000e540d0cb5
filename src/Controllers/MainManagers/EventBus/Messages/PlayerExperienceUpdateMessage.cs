/*
 * PlayerExperienceUpdate message carrying a float progress value toward the next level.
 */
namespace Controllers.MainManagers.EventBus.Messages
{
  public class PlayerExperienceUpdateMessage : BaseEventBusMessage {
    public float NextLevelProgress;

    public PlayerExperienceUpdateMessage(float nextLevelProgress) {
      MessageType = Topic.PlayerExperienceUpdate;
      NextLevelProgress = nextLevelProgress;
    }
  }
}
