/*
 * Game-wide publish and subscribe keyed by Topic, reached through the lazily created Instance.
 * Each topic keeps an ordered list of subscribers. Publish calls them one by one on the caller's
 * thread.
 */
using System.Collections.Generic;

namespace Controllers.MainManagers.EventBus
{
    /// <summary>
    /// Game-wide publish and subscribe by topic; a message goes only to the subscribers of its
    /// topic.
    /// </summary>
    public class EventBus
    {
        private static EventBus _instance;

        private readonly Dictionary<Topic, List<ISubscriber>> _subscribers =
            new Dictionary<Topic, List<ISubscriber>>();

        public static EventBus Instance
        {
            // The bus is created on the first access to Instance, and every later access returns
            // that same bus.
            get { return _instance ?? (_instance = new EventBus()); }
        }

        public void Subscribe(Topic topic, ISubscriber subscriber)
        {
            List<ISubscriber> subscribers;

            // A topic's list is created by its first subscription, so a topic that nobody
            // subscribed to has no entry at all.
            if (_subscribers.TryGetValue(topic, out subscribers) == false)
            {
                subscribers = new List<ISubscriber>();
                _subscribers.Add(topic, subscribers);
            }

            // A repeated subscription is ignored, so a subscriber gets each message once.
            if (subscribers.Contains(subscriber) == false)
            {
                subscribers.Add(subscriber);
            }
        }

        public void Unsubscribe(Topic topic, ISubscriber subscriber)
        {
            List<ISubscriber> subscribers;

            // Unsubscribing from an unknown topic, or a subscriber that is not listed, does
            // nothing.
            if (_subscribers.TryGetValue(topic, out subscribers))
            {
                subscribers.Remove(subscriber);
            }
        }

        public void Publish(Topic topic, BaseEventBusMessage message)
        {
            List<ISubscriber> subscribers;

            // Publishing on a topic without subscribers is a no-op.
            if (_subscribers.TryGetValue(topic, out subscribers) == false)
            {
                return;
            }

            // A subscriber may unsubscribe while it handles the message.
            foreach (var subscriber in subscribers.ToArray())
            {
                // Messages are delivered in subscription order.
                subscriber.ReceiveMessage(message);
            }
        }
    }
}
