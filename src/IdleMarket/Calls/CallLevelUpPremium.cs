using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that levels up a premium research.
    /// </summary>
    public class CallLevelUpPremium : CallBase
    {
        [Inject] public zaltanix.coreserver.CoreServerSettings serverSettings;

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/Premium/LevelUp";
        }
    }
}
