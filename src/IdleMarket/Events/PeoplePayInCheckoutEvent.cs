/*
 * Message-bus event raised for a payment at checkout, pairing the paying PeopleController with the
 * CheckoutController receiving it; both references are fixed at construction and cannot be set
 * from outside.
 */
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.People;
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class PeoplePayInCheckoutEvent : IMessageBusEvent
    {

        public PeopleController People { get; private set; }
        public CheckoutController Checkout { get; private set; }

        public PeoplePayInCheckoutEvent(PeopleController peopleController, CheckoutController checkout)
        {
            this.People = peopleController;
            this.Checkout = checkout;
        }

    }
}
