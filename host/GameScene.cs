using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zaltanix.Core.Game.Audio;
using Zaltanix.IdleMarket;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Evolution;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Parking.MoneyVans;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.Saves;
using Zaltanix.IdleMarket.Tutorial;
using Zaltanix.IdleMarket.UI;
using zaltanix.coreserver.controllers;
using zaltanix.game.Achievements;
using zaltanix.idlechoco;
using zaltanix.input;
using zaltanix.kernel;
using Zenject;

namespace IdleMarket.Host
{
    /// <summary>
    /// Does Unity's part of starting the game: the ProjectContext with the framework's bindings, the market
    /// scene's objects and installers (as blank placeholders of the scene that Unity would load), the prefabs
    /// that the code loads by name, and the kernel entering the market scene, whose controller runs the
    /// start-up tasks TaskLogin, TaskLoadSave, TaskStartGame and TaskShowWelcomeBackMenu.
    /// </summary>
    public static class GameScene
    {
        public const string MarketScene = "Market - Game";
        public const int MarketSceneId = 1;

        public static DiContainer Container { get; private set; }

        /// <summary>Forgets any earlier scene and makes the project context, the scenes and the prefabs known.</summary>
        public static void Load()
        {
            EngineLoop.Reset();
            Placeholders.Forget();

            ProjectContext project = ProjectContext.Instance;
            var installer = project.gameObject.AddComponent<KernelInstaller>();
            installer.serverTimeController = project.gameObject.AddComponent<ServerTimeController>();
            installer.inputModule = project.gameObject.AddComponent<FilteredInputModule>();
            installer.settings.scenes.Add(new SceneModel { id = MarketSceneId, sceneName = MarketScene, sceneControllerName = "SceneController" });
            project.Installers.Add(installer);
            project.Run();

            SceneManager.Register(MarketScene, BuildMarketScene);
            CustomerPrefabs.Register();
            GameplayScene.Register();
        }

        /// <summary>The kernel enters the market scene; `onStarted` runs when its start-up tasks have completed.</summary>
        public static void Start(Action onStarted = null)
        {
            var kernel = ProjectContext.Instance.Container.Resolve<Kernel>();
            kernel.EnterScene(kernel.settings.GetSceneById(MarketSceneId), onStarted);
        }

        /// <summary>Advances the frame loop by `seconds` of game time at a fixed step.</summary>
        public static void Run(float seconds, float step = 0.05f, Action<float> everySecond = null)
        {
            float next = 1f;
            for (float time = 0f; time < seconds; time += step)
            {
                EngineLoop.Step(step);
                if (time + step >= next)
                {
                    everySecond?.Invoke(next);
                    next += 1f;
                }
            }
        }

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>One record a tutorial; each tutorial's graph is an asset, here a blank PlayMakerFSM. The dialog's label is its text.</summary>
        private static void Tutorials(TutorialSystem tutorialSystem)
        {
            var tutorials = new List<Tutorial>();
            var graphs = new List<TutorialSystem.TutorialGraph>();
            foreach (ETutorial id in Enum.GetValues(typeof(ETutorial)))
            {
                tutorials.Add(new Tutorial { Id = id, Steps = 1 });
                var fsm = new GameObject("Tutorial " + id).AddComponent<PlayMakerFSM>();
                fsm.transform.SetParent(tutorialSystem.transform, false);
                fsm.gameObject.SetActive(false);
                graphs.Add(new TutorialSystem.TutorialGraph { Id = id, Fsm = fsm });
            }
            Placeholders.Set(tutorialSystem, "_tutorials", tutorials);
            Placeholders.Set(tutorialSystem, "_graphs", graphs);
            var dialog = Placeholders.Get<TutorialDialog>(tutorialSystem, "_dialog");
            Placeholders.Set(dialog, "_label", dialog.gameObject.AddComponent<TextMeshProUGUI>());
        }

        private static void BuildMarketScene()
        {
            Placeholders.Scene<AstarPath>("AstarPath");
            Placeholders.Scene("Main Camera", typeof(Camera), typeof(WorldCameraMovement)).tag = "MainCamera";
            Placeholders.Scene<Canvas>("Canvas");
            Placeholders.Scene<GameplaySystem>("GameplaySystem"); // before SaveSystem, whose gameplaySystem points at it
            var audio = Placeholders.Scene<AudioSystem>("AudioSystem");
            var save = Placeholders.Scene<SaveSystem>("SaveSystem");
            Placeholders.Scene("MarketSystem", typeof(MarketView), typeof(MarketSystem));
            Placeholders.Scene<CheckoutSystem>("CheckoutSystem");
            Placeholders.Scene<CarSystem>("CarSystem");
            Placeholders.Scene<MoneyVanSystem>("MoneyVanSystem");
            Placeholders.Scene<GameObjectPool>("gameplay");
            Tutorials(Placeholders.Scene<TutorialSystem>("TutorialSystem"));
            UiScene.Build();
            GameplayScene.Build();
            Placeholders.Scene("SceneController", typeof(TaskLogin), typeof(TaskLoadSave), typeof(TaskStartGame), typeof(TaskShowWelcomeBackMenu));

            GameObject contextObject = Placeholders.Scene("SceneContext", typeof(SceneContext), typeof(DIGameplayInstaller),
                typeof(DiMarketDataInstaller), typeof(DIAudioSystemInstaller), typeof(DiAchievementSystemInstallerExampe));
            var context = contextObject.GetComponent<SceneContext>();
            contextObject.GetComponent<DiMarketDataInstaller>().saveSystem = save;
            contextObject.GetComponent<DIAudioSystemInstaller>().audioSystem = audio;
            context.Installers.AddRange(contextObject.GetComponents<MonoInstaller>());
            context.Run();
            Container = context.Container;

            foreach (GameObject root in SceneManager.GetSceneByName(MarketScene).GetRootGameObjects().ToList())
            {
                root.SetActive(true);
            }
        }
    }
}
