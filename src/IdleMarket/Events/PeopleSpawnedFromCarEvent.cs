/*
 * Message-bus event that links a newly spawned PeopleController to the CarController it came from;
 * both references are set once in the constructor and privately settable only.
 */
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.People;
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    public class PeopleSpawnedFromCarEvent : IMessageBusEvent
    {
        public PeopleController People { get; private set; }
        public CarController Car { get; private set; }

        public PeopleSpawnedFromCarEvent(PeopleController people, CarController car)
        {
            this.People = people;
            this.Car = car;
        }
    }
}
