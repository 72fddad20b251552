/*
 * Message-bus event with no payload; its type alone marks a product purchase starting.
 */
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class PeopleBuyProductStartedEvent : IMessageBusEvent
    {
        public PeopleBuyProductStartedEvent()
        {
        }
    }
}
