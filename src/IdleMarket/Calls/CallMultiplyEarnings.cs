using zaltanix.coreserver.calls;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that multiplies the offline earnings.
    /// </summary>
    public class CallMultiplyEarnings : CallBase
    {
    }
}
