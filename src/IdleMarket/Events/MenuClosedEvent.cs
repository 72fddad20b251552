/*
 * Message-bus event that carries the MarketMenu instance that was closed, for subscribers to
 * identify which menu it was.
 */
using Zaltanix.Messaging;
using Zaltanix.IdleMarket.UI;

namespace Zaltanix.IdleMarket.Events
{
    public class MenuClosedEvent : IMessageBusEvent
    {
        public MarketMenu Menu { get; }

        public MenuClosedEvent(MarketMenu menu)
        {
            Menu = menu;
        }
    }
}
