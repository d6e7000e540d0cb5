/*
 * KilledByPlayer message with no payload; only its topic is set.
 */
namespace Controllers.MainManagers.EventBus.Messages
{
	public class KilledByPlayerMessage : BaseEventBusMessage {
		public KilledByPlayerMessage() {
			MessageType = Topic.KilledByPlayer;
		}
	}
}
