using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.IdleMarket.Calls
{
    /// <summary>
    /// Game-server request that claims a drone reward.
    /// </summary>
    public class CallDroneKill : CallBase
    {
        [Inject] public zaltanix.coreserver.CoreServerSettings serverSettings;

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/Drone/Kill";
        }
    }
}
