using Zaltanix.Messaging;

namespace zaltanix.kernel
{
    /// <summary>
    /// Sent on the global bus when the player's data cannot be had from the server.
    /// </summary>
    public class LoginErrorEvent : IMessageBusEvent
    {
        public enum ESource
        {
            DATA_DOWNLOAD
        }

        public ESource source;
        public int errorCode;

        public LoginErrorEvent(ESource source, int errorCode)
        {
            this.source = source;
            this.errorCode = errorCode;
        }
    }
}
