/*
 * Message with no payload; the ConstructionRestoreFinished topic is its only content.
 */
namespace Controllers.MainManagers.EventBus.Messages
{
  public class ConstructionRestoreFinishedMessage : BaseEventBusMessage {
    public ConstructionRestoreFinishedMessage() {
      MessageType = Topic.ConstructionRestoreFinished;
    }
  }
}
