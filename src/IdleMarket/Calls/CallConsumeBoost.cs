using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that consumes a booster.
    /// </summary>
    public class CallConsumeBoost : CallBase
    {
        [Inject] public zaltanix.coreserver.CoreServerSettings serverSettings;

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/Boost/Consume";
        }
    }
}
