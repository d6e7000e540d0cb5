/*
 * PlayerLevelUpdate message carrying the player's current level as an int.
 */
namespace Controllers.MainManagers.EventBus.Messages
{
  public class PlayerLevelUpdateMessage : BaseEventBusMessage {
    public int CurrentLevel;

    public PlayerLevelUpdateMessage(int currentLevel) {
      MessageType = Topic.PlayerLevelUpdate;
      CurrentLevel = currentLevel;
    }
  }
}
