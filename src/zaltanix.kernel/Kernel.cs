using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.taskmanager;
using Zenject;

namespace zaltanix.kernel
{
    /// <summary>
    /// The scene and flow manager: entering a scene loads it when needed and runs, one after
    /// another, the tasks on its scene controller.
    /// </summary>
    public class Kernel
    {
        [Inject] public KernelSettings settings;

        public SceneModel currentScene { get; private set; }

        public void EnterScene(SceneModel scene, Action onTasksCompleted)
        {
            currentScene = scene;

            if (!SceneManager.GetSceneByName(scene.sceneName).isLoaded)
            {
                SceneManager.LoadScene(scene.sceneName, LoadSceneMode.Additive);
            }

            var sceneController = GameObject.Find(scene.sceneControllerName);
            TaskManager.Run(sceneController.GetComponents<Task>(), onTasksCompleted);
        }
    }
}
