using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// A request to the game server: a command and its text parameters. The server's JSON answer
    /// fills the call's fields (result and whatever the command returns); members marked
    /// [JsonIgnore] are not filled.
    /// </summary>
    public abstract class CallBase
    {
        [JsonIgnore] public string command;

        /// <summary>
        /// A CallResult value.
        /// </summary>
        public int result;

        /// <summary>
        /// The server's error code (a zaltanix.ErrorCodes value) when result is not SUCCESS.
        /// </summary>
        public int error;

        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();

        protected void AddParameter(string name, string value)
        {
            _parameters[name] = value;
        }

        /// <summary>
        /// Sends the call and, once the answer has filled it, calls onFinished.
        /// </summary>
        public void Send(Action onFinished)
        {
            string answer = global::Services.GameServer.GameServer.Send(command, _parameters);
            JsonConvert.PopulateObject(answer, this);
            onFinished();
        }

        /// <summary>
        /// Sends the call; then calls onSuccess, or onError with the server's error code.
        /// </summary>
        public void Send(Action onSuccess, Action<int> onError)
        {
            Send(() =>
            {
                if (result == CallResult.SUCCESS)
                {
                    onSuccess();
                }
                else
                {
                    onError(error);
                }
            });
        }
    }
}
