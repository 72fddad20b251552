/*
 * Message-bus event that carries the parking marketing level reached after an upgrade.
 */
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class ParkingMarketingUpgradedEvent : IMessageBusEvent
    {
        public readonly int Level;

        public ParkingMarketingUpgradedEvent(int level)
        {
            Level = level;
        }
    }
}
