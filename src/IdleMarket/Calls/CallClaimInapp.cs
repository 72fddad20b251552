using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that claims a bought in-app product.
    /// </summary>
    public class CallClaimInapp : CallBase
    {
        [Inject] public zaltanix.coreserver.CoreServerSettings serverSettings;

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/InApp/Claim";
        }

        public class Factory : CallCreator<CallClaimInapp>
        {
        }
    }
}
