using System;

namespace Zaltanix.Messaging
{
    /// <summary>
    /// Publish and subscribe keyed by event type.
    /// </summary>
    public interface IMessageBus
    {
        void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
        void UnSubscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
        void Notify<T>(T messageBusEvent) where T : IMessageBusEvent;
    }
}
