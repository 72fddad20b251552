using zaltanix.coreserver.calls;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that claims the prize of a watched video.
    /// </summary>
    public class CallClaimVideoPrize : CallBase
    {
    }
}
