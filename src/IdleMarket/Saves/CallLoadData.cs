/*
 * Describes a request to load stored data. Once injected, it carries the session and the load
 * command, and setting dataName adds which data to fetch.
 */
using zaltanix.coreserver.calls;
using Newtonsoft.Json;
using Zenject;

namespace Zaltanix.IdleMarket.Saves
{
    public class CallLoadData : CallBase
    {
        [Inject] public zaltanix.coreserver.CoreServerSettings serverSettings;
        public string body;

        [JsonIgnore]
        public string dataName
        {
            // Write-only: each assignment calls AddParameter with the "data_name" key.
            set { AddParameter("data_name", value); }
        }

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/Save/LoadData";
        }
        
        public class Factory : CallCreator<CallLoadData>
        {
        }
    }
}
