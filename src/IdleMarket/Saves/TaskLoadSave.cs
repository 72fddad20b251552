/*
 * A task that ensures a save exists before it completes. It chooses between writing an initial
 * save, loading, and falling back to a server load, and it broadcasts a login error when the
 * server load fails.
 */
using zaltanix.corebase.user;
using zaltanix.taskmanager;
using Zaltanix.Kernel;
using Zenject;

namespace Zaltanix.IdleMarket.Saves
{
    public class TaskLoadSave : Task
    {
        [Inject] private SaveSystem _saveSystem;
        [Inject(Id = "localplayer")] private UserModel _userModel;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;
        [Inject] private Model.MarketGameStaticModel _staticModel;
        
        private void CreateStartSave()
        {
            _saveSystem.Save(SaveModel.CreateInitialModel(_staticModel));
        }

        protected override void DoStart()
        {
            // A zero or negative save time on the user model means first run. An initial save is
            // written only when no local save exists, and then the task completes.
            if (_userModel.data_save_time <= 0)
            {
                if (!_saveSystem.IsLocalSaveAvailable())
                {
                    CreateStartSave();
                }

                Complete();
            }
            else
            {
                // A successful load completes the task. On failure, the next step depends on
                // whether a local save is available.
                _saveSystem.Load(saveModel => { Complete(); }, error =>
                {
                    if (!_saveSystem.IsLocalSaveAvailable())
                    {
                        // An error reported as "JSON" with no local save resets to a fresh initial
                        // save without contacting the server.
                        if (error == "JSON")
                        {
                            CreateStartSave();
                            Complete();
                        }
                        else
                        {
                            _saveSystem.ServerLoad(serverSaveModel => { Complete(); }, errorCode =>
                            {
                                // A game-data download failure also falls back to a fresh initial
                                // save.
                                if (errorCode == zaltanix.ErrorCodes.ErrorDownloadingGameData)
                                {
                                    CreateStartSave();
                                    Complete();
                                    return;
                                }

                                // Any other error code is logged and broadcast as a login error.
                                // Complete is not called on this path.
                                var actionData =
                                    new zaltanix.kernel.LoginErrorEvent(
                                        zaltanix.kernel.LoginErrorEvent.ESource.DATA_DOWNLOAD, errorCode
                                    );
                                UnityEngine.Debug.LogError(
                                    $"errorCode: {actionData.errorCode}, userId: {_userModel.Id}");

                                _messageBus.Notify<zaltanix.kernel.LoginErrorEvent>(actionData);
                            });
                        }
                    }
                    else
                    {
                        Complete();
                    }
                });
            }
        }
    }
}
