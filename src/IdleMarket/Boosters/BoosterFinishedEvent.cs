using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Boosters
{
    /// <summary>
    /// Sent when a booster's effect is over (the bus left the map, or the boost time ran out).
    /// </summary>
    public class BoosterFinishedEvent : IMessageBusEvent
    {
        public BoosterType BoosterType { get; }

        public BoosterFinishedEvent(BoosterType boosterType)
        {
            BoosterType = boosterType;
        }
    }
}
