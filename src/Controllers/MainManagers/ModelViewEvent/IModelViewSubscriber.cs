/*
 * A view that gets its model's messages by type string, with an optional body.
 */
namespace Controllers.MainManagers.ModelViewEvent
{
    public interface IModelViewSubscriber
    {
        void OnNewMessage(string type, object body = null);
    }
}
