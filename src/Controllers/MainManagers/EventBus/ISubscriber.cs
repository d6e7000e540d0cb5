/*
 * Receiver of the EventBus messages for the topics it subscribed to.
 */
namespace Controllers.MainManagers.EventBus
{
    public interface ISubscriber
    {
        void ReceiveMessage(BaseEventBusMessage baseMessage);
    }
}
