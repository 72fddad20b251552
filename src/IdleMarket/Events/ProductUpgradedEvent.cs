/*
 * Message-bus event for a product upgrade, carrying the upgraded generator and its new level as
 * read-only properties set by the constructor.
 */
using Zaltanix.IdleMarket.Generators;
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class ProductUpgradedEvent : IMessageBusEvent
    {
        public GeneratorControllerBase Generator { get; }
        public int Level { get; }

        public ProductUpgradedEvent(Generators.GeneratorControllerBase generator, int level)
        {
            this.Generator = generator;
            this.Level = level;
        }
    }
}
