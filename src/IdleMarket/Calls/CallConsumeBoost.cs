using zaltanix.coreserver.calls;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that consumes a booster.
    /// </summary>
    public class CallConsumeBoost : CallBase
    {
    }
}
