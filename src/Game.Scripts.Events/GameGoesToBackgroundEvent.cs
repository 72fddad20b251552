using Zaltanix.Messaging;

namespace Game.Scripts.Events
{
    /// <summary>Sent when the application is paused and goes to the background.</summary>
    public class GameGoesToBackgroundEvent : IMessageBusEvent
    {
    }
}
