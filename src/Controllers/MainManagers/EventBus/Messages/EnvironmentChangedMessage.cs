/*
 * EnvironmentChanged message carrying the world position given to its constructor.
 */
using UnityEngine;

namespace Controllers.MainManagers.EventBus.Messages
{
  public class EnvironmentChangedMessage : BaseEventBusMessage {
    public Vector3 Position;

    public EnvironmentChangedMessage(Vector3 position) {
      MessageType = Topic.EnvironmentChanged;
      Position = position;
    }
  }
}
