using Zaltanix.Messaging;
using Zaltanix.IdleMarket.UI;

namespace Zaltanix.IdleMarket.Events
{
    /// <summary>
    /// Disparado quando um menu abre.
    /// </summary>
    public class MenuOpentEvent : IMessageBusEvent
    {
        public MarketMenu Menu { get; }

        public MenuOpentEvent(MarketMenu menu)
        {
            Menu = menu;
        }
    }
}
