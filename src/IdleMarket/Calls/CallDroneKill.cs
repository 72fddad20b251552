using zaltanix.coreserver.calls;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that claims a drone reward.
    /// </summary>
    public class CallDroneKill : CallBase
    {
    }
}
