namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Logs this machine's player in on the game server: the answer gives the player's account, the session
    /// that the calls after it send and the server time of the last save kept there (0 or less when none).
    /// </summary>
    public class CallLogin : CallBase
    {
        public string id;
        public string nick;
        public string session;
        public int data_time;

        public CallLogin()
        {
            command = "/User/Login";
        }

        public class Factory : CallCreator<CallLogin>
        {
        }
    }
}
