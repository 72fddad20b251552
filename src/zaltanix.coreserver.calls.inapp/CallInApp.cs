using Zenject;

namespace zaltanix.coreserver.calls.inapp
{
    /// <summary>
    /// Asks the game server to validate a store purchase and grant its content; result tells how
    /// it went (CallResult).
    /// </summary>
    public class CallInApp : CallBase
    {
        [Inject] public CoreServerSettings serverSettings;

        public void SetPurchase(string sku, string receipt)
        {
            AddParameter("sku", sku);
            AddParameter("receipt", receipt);
        }

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/InApp/Validate";
        }
    }
}
