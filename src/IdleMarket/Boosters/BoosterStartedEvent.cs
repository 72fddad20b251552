using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Boosters
{
    /// <summary>
    /// Sent when a booster's effect begins (the bus is sent, or the boost starts).
    /// </summary>
    public class BoosterStartedEvent : IMessageBusEvent
    {
        public BoosterType BoosterType { get; }

        public BoosterStartedEvent(BoosterType boosterType)
        {
            BoosterType = boosterType;
        }
    }
}
