using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Boosters
{
    /// <summary>
    /// Sent when an offered booster was closed without watching, or its offer ran out.
    /// </summary>
    public class BoosterDismissedEvent : IMessageBusEvent
    {
        public BoosterType BoosterType { get; }

        public BoosterDismissedEvent(BoosterType boosterType)
        {
            BoosterType = boosterType;
        }
    }
}
