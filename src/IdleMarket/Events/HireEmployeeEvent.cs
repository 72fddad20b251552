/*
 * Message-bus event that carries the generator an employee was hired for; the constructor takes a
 * GeneratorController and exposes it as the base type.
 */
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class HireEmployeeEvent : IMessageBusEvent
    {
        public Zaltanix.IdleMarket.Generators.GeneratorControllerBase Generator { get; }

        public HireEmployeeEvent(Zaltanix.IdleMarket.Generators.GeneratorController generator)
        {
            this.Generator = generator;
        }
    }
}
