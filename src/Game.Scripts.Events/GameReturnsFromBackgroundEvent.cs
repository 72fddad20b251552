using Zaltanix.Messaging;

namespace Game.Scripts.Events
{
    /// <summary>Sent when the application comes back from the background.</summary>
    public class GameReturnsFromBackgroundEvent : IMessageBusEvent
    {
    }
}
