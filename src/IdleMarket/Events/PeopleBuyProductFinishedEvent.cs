/*
 * Message-bus event with no payload; its type alone marks the end of a product purchase.
 */
using Zaltanix.IdleMarket.People;
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class PeopleBuyProductFinishedEvent : IMessageBusEvent
    {
        public PeopleBuyProductFinishedEvent()
        {
        }
    }
}
