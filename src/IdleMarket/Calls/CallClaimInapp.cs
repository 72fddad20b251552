using zaltanix.coreserver.calls;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that claims a bought in-app product.
    /// </summary>
    public class CallClaimInapp : CallBase
    {
        public class Factory : CallCreator<CallClaimInapp>
        {
        }
    }
}
