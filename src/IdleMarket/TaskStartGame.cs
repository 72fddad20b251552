/*
 * Makes "Market - Game" the active scene, initialises GameplaySystem in it, and then reports the
 * task as complete.
 */
using zaltanix.taskmanager;
using zaltanix.kernel;
using Zaltanix.IdleMarket;
using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;

namespace Zaltanix.IdleMarket
{
    public class TaskStartGame : Task
    {
        [Inject] GameplaySystem _gameplaySystem;
        [Inject] zaltanix.kernel.Kernel _kernel;

        protected override void DoStart()
        {
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Market - Game"));

            _gameplaySystem.Init();

            Complete();
        }
    }
}
