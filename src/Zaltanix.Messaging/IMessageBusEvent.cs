namespace Zaltanix.Messaging
{
    /// <summary>
    /// Marker of the events that travel on a message bus.
    /// </summary>
    public interface IMessageBusEvent
    {
    }
}
