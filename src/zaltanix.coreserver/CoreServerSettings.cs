using System;

namespace zaltanix.coreserver
{
    [Serializable]
    public class CoreServerSettings
    {
        /// <summary>
        /// The session that every call sends to the game server.
        /// </summary>
        public string session;
    }
}
