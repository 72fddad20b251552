/*
 * Message-bus event with no payload; its type alone marks a checkout starting.
 */
using Zaltanix.IdleMarket.People;
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class PeopleCheckoutStartedEvent : IMessageBusEvent
    {

        public PeopleCheckoutStartedEvent()
        {
        }

    }
}
