/*
 * Base for event bus messages; each subclass constructor sets its Topic.
 */
namespace Controllers.MainManagers.EventBus
{
  public class BaseEventBusMessage {
    public Topic MessageType { get; protected set; }
  }
}
