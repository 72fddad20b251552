/*
 * Message-bus event for a money change, carrying both the amount just added and the resulting
 * total so listeners need not query the balance.
 */
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class MoneyAddedEvent : IMessageBusEvent
    {
        public readonly double DeltaAmount;
        public readonly double TotalAmount;

        public MoneyAddedEvent(double deltaAmount, double totalAmount)
        {
            this.DeltaAmount = deltaAmount;
            this.TotalAmount = totalAmount;
        }
    }
}
