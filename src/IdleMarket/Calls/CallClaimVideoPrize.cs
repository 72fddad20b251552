using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that claims the prize of a watched video.
    /// </summary>
    public class CallClaimVideoPrize : CallBase
    {
        [Inject] public zaltanix.coreserver.CoreServerSettings serverSettings;

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/Video/ClaimPrize";
        }
    }
}
