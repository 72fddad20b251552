/*
 * Describes a request to store data on the server. Injection adds the session and the save
 * command, and the write-only properties add the time, name and body as request parameters.
 */
using zaltanix.coreserver.calls;
using Newtonsoft.Json;
using Zenject;

namespace Zaltanix.IdleMarket.Saves
{
    public class CallSaveData : CallBase
    {
        [Inject] public zaltanix.coreserver.CoreServerSettings serverSettings;
        
        [JsonIgnore] public int dataTime
        {
            // The int is sent as its string form, e.g. 1700 becomes "1700".
            set { AddParameter("data_time", value.ToString()); }
        }

        [JsonIgnore] public string dataName
        {
            set { AddParameter("data_name", value); }
        }

        [JsonIgnore] public string body
        {
            // Unlike in the load call, body here is not a stored field. It is passed as a request
            // parameter.
            set { AddParameter("body", value); }
        }

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/Save/SaveData";
        }

        public class Factory : CallCreator<CallSaveData>
        {
        }
    }
}
