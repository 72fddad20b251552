using Zaltanix.Messaging;

namespace Zaltanix.Kernel
{
    /// <summary>
    /// The application-wide bus of the kernel (login and loading errors), apart from the
    /// gameplay bus.
    /// </summary>
    public interface IMessageBusGlobalSubscriber : IMessageBus
    {
    }
}
