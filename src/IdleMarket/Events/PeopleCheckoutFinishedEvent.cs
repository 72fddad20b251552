/*
 * Message-bus event with no payload; its type alone marks a checkout finishing.
 */
using Zaltanix.IdleMarket.People;
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class PeopleCheckoutFinishedEvent : IMessageBusEvent
    {

        public PeopleCheckoutFinishedEvent()
        {
        }

    }
}
