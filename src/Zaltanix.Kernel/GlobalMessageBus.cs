/*
 * Gives the global-subscriber interface plain MessageBus delivery, as a separate instance.
 */
using Zaltanix.Messaging;

namespace Zaltanix.Kernel
{
    public class GlobalMessageBus : MessageBus, IMessageBusGlobalSubscriber
    {
    }
}
