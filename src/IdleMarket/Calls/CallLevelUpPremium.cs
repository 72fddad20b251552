using zaltanix.coreserver.calls;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that levels up a premium research.
    /// </summary>
    public class CallLevelUpPremium : CallBase
    {
    }
}
