using System;
using System.Collections.Generic;

namespace Zaltanix.Messaging
{
    /// <summary>
    /// Delivers each event, at once, to every handler subscribed to the event's own type.
    /// </summary>
    public class MessageBus : IMessageBus
    {
        private readonly Dictionary<Type, List<Action<IMessageBusEvent>>> _handlers =
            new Dictionary<Type, List<Action<IMessageBusEvent>>>();

        public void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            if (!_handlers.TryGetValue(typeof(T), out var handlers))
            {
                handlers = new List<Action<IMessageBusEvent>>();
                _handlers[typeof(T)] = handlers;
            }

            handlers.Add(handler);
        }

        public void UnSubscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            // Delegates of the same method on the same object are equal, so a new method-group
            // delegate removes the one that was added.
            if (_handlers.TryGetValue(typeof(T), out var handlers))
            {
                handlers.Remove(handler);
            }
        }

        public void Notify<T>(T messageBusEvent) where T : IMessageBusEvent
        {
            if (_handlers.TryGetValue(messageBusEvent.GetType(), out var handlers))
            {
                // A copy, so that handlers may subscribe or unsubscribe while being notified.
                foreach (var handler in handlers.ToArray())
                {
                    handler(messageBusEvent);
                }
            }
        }
    }
}
