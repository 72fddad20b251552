/*
 * Message-bus event that carries the MoneyVanView of the van that was claimed, so handlers can
 * reach that specific view.
 */
using Zaltanix.IdleMarket.Parking.MoneyVans;
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class MoneyVanClaimedEvent : IMessageBusEvent
    {
        public MoneyVanView VanView { get; }

        public MoneyVanClaimedEvent(MoneyVanView moneyVanView)
        {
            this.VanView = moneyVanView;
        }
    }
}
