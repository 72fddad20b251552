/*
 * Message-bus event that carries the market's new evolution level as a read-only integer.
 */
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class MarketEvolvedEvent : IMessageBusEvent
    {
        public readonly int evolution;

        public MarketEvolvedEvent(int evolution)
        {
            this.evolution = evolution;
        }
    }
}
