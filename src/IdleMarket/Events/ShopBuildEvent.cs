/*
 * Message-bus event carrying the GeneratorController of a newly built shop in a read-only field
 * assigned once by the constructor.
 */
using Zaltanix.IdleMarket.Generators;
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class ShopBuildEvent : IMessageBusEvent
    {
        public readonly GeneratorController Generator;

        public ShopBuildEvent(Zaltanix.IdleMarket.Generators.GeneratorController generator)
        {
            this.Generator = generator;
        }
    }
}
