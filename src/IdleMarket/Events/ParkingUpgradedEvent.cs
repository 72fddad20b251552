/*
 * Message-bus event with no data; its type alone signals a parking upgrade.
 */
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class ParkingUpgradedEvent : IMessageBusEvent
    {
        public ParkingUpgradedEvent()
        {
        }
    }
}
