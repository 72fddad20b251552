using UnityEngine;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.taskmanager;
using Zenject;

namespace zaltanix.kernel
{
    /// <summary>
    /// The first start-up task: logs the player in on the game server, filling the session of the calls that
    /// follow and the "localplayer" account, whose data_save_time TaskLoadSave reads.
    /// </summary>
    public class TaskLogin : Task
    {
        [Inject] private CallLogin.Factory _callLoginFactory;
        [Inject] private CoreServerSettings _serverSettings;
        [Inject(Id = "localplayer")] private UserModel _userModel;

        protected override void DoStart()
        {
            CallLogin call = _callLoginFactory.Create();
            call.Send(() =>
            {
                _serverSettings.session = call.session;
                _userModel.Id = call.id;
                _userModel.nick = call.nick;
                _userModel.data_save_time = call.data_time;
                Complete();
            }, errorCode => Debug.LogError("Login failed: " + errorCode));
        }
    }
}
