using System.Collections.Generic;

namespace Controllers.MainManagers.ModelViewEvent
{
    /// <summary>
    /// Link from one model to its views: each published message goes to every subscribed view.
    /// </summary>
    public class ModelViewEventLink
    {
        private readonly List<IModelViewSubscriber> _subscribers = new List<IModelViewSubscriber>();

        public void Subscribe(IModelViewSubscriber subscriber)
        {
            if (_subscribers.Contains(subscriber) == false)
            {
                _subscribers.Add(subscriber);
            }
        }

        public void Unsubscribe(IModelViewSubscriber subscriber)
        {
            _subscribers.Remove(subscriber);
        }

        public void Publish(string type, object body)
        {
            // A view may unsubscribe while it handles the message.
            foreach (var subscriber in _subscribers.ToArray())
            {
                subscriber.OnNewMessage(type, body);
            }
        }
    }
}
