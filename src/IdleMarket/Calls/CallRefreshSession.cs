using zaltanix.coreserver.calls;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that refreshes the session.
    /// </summary>
    public class CallRefreshSession : CallBase
    {
    }
}
