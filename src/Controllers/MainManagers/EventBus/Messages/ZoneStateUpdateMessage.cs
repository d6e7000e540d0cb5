/*
 * ZoneStateUpdate message pairing a LocationModifier with its activation state. Both properties
 * can be set only inside the class, here in the constructor.
 */
using Controllers.World.Locations;

namespace Controllers.MainManagers.EventBus.Messages
{
  public class ZoneStateUpdateMessage : BaseEventBusMessage
  {
    public bool ActivationState { get; private set; }
    public LocationModifier LocationModifier { get; private set; }

    public ZoneStateUpdateMessage(bool activationState, LocationModifier locationModifier)
    {
      MessageType = Topic.ZoneStateUpdate;
      ActivationState = activationState;
      LocationModifier = locationModifier;
    }
  }
}
