using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Audio.Model;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Evolution;
using Zaltanix.IdleMarket.LocalNotification;
using Zaltanix.IdleMarket.Parking.MoneyVans;
using zaltanix.game.ui;
using zaltanix.ui;

namespace IdleMarket.Host
{
    /// <summary>
    /// The market scene's objects for the evolution cut-scene, the money vans, the sounds and the local
    /// notifications; the decoration scenes that MarketView loads by name for each evolution (and the cut-scene's
    /// name, which GameplaySystem unloads: its objects live in the market scene, whose context injects them);
    /// scene 0's splash screen, which TaskShowWelcomeBackMenu fades out before unloading scene 0.
    /// </summary>
    public static class GameplayScene
    {
        public const string EvolutionScene = "Market - Evolution Animation";
        public const float VanDriveSeconds = 3f;
        public const float TimelineSeconds = 4f;

        private static readonly string[] Clips = { "collect_truck_", "cash_register_", "happy_client_" };

        /// <summary>Scene 0's splash screen (built while it is the open scene) and the scenes known by name.</summary>
        public static void Register()
        {
            var splash = new GameObject("SplashScreen", typeof(CanvasGroup)).AddComponent<SplashScreen>();
            splash.canvasGroup = splash.GetComponent<CanvasGroup>();
            SceneManager.Register(EvolutionScene);
            for (int evolution = 1; evolution <= 4; evolution++)
            {
                SceneManager.Register("Market - Decorations " + evolution, Decorations);
            }
        }

        public static void Build()
        {
            EvolutionAnimation();
            MoneyVans(Root<MoneyVanSystem>(), 3);
            Placeholders.Scene<MarketLocalNotificationGenerator>("LocalNotifications");

            AudioSystem audio = Root<AudioSystem>();
            audio.Clips.Add(new AudioClipModel { name = "bus_horn", clip = new AudioClip { name = "bus_horn" } });
            foreach (string clip in Clips.SelectMany(name => Enumerable.Range(1, 4).Select(i => name + i)))
            {
                audio.Clips.Add(new AudioClipModel { name = clip, clip = new AudioClip { name = clip } });
            }
        }

        /// <summary>The cut-scene: a timeline (the director), its two menus, a camera of its own with its
        /// travelling clip for each evolution.</summary>
        private static void EvolutionAnimation()
        {
            GameObject root = Placeholders.Scene("EvolutionAnimationController", typeof(PlayableDirector), typeof(EvolutionAnimationController));
            var director = root.GetComponent<PlayableDirector>();
            director.playOnAwake = false;
            director.duration = TimelineSeconds;

            var controller = root.GetComponent<EvolutionAnimationController>();
            root.GetComponentInChildren<TextLocalize>(true).gameObject.AddComponent<TextMeshProUGUI>();
            foreach (CanvasGroup menu in root.GetComponentsInChildren<CanvasGroup>(true))
            {
                menu.gameObject.AddComponent<RectTransform>();
            }
            var camera = new GameObject("EvolutionCamera", typeof(Camera), typeof(Animation));
            camera.transform.SetParent(root.transform, false);
            camera.SetActive(false);
            Placeholders.Set(controller, "_evolutionCamera", camera.GetComponent<Camera>());
            Placeholders.Set(controller, "_visuals", Enumerable.Range(1, 3).Select(evolution => new EvolutionAnimationController.EvolutionVisuals
            {
                evolution = evolution,
                cameraAnimation = new AnimationClip { name = "evolution_camera_" + evolution }
            }).ToArray());
        }

        /// <summary>The pooled vans, each parked in its slot; the drive-in and drive-out clips raise the
        /// binder's FinishParkIn / FinishParkOut events at their end.</summary>
        private static void MoneyVans(MoneyVanSystem system, int count)
        {
            var pool = new MoneyVanView[count];
            for (int i = 0; i < count; i++)
            {
                var van = new GameObject("MoneyVan " + i);
                van.transform.SetParent(system.transform, false);
                van.transform.position = new Vector3(14f + 4f * i, 0f, -14f);
                var visual = new GameObject("Visual", typeof(Animator), typeof(CarAnimatorBinder), typeof(BoxCollider));
                visual.transform.SetParent(van.transform, false);
                var animator = visual.GetComponent<Animator>();
                animator.AddEvent("IsParked", true, VanDriveSeconds, nameof(CarAnimatorBinder.FinishParkIn));
                animator.AddEvent("IsParked", false, VanDriveSeconds, nameof(CarAnimatorBinder.FinishParkOut));
                var binder = visual.GetComponent<CarAnimatorBinder>();
                binder.Animator = animator;

                pool[i] = van.AddComponent<MoneyVanView>();
                Placeholders.Set(pool[i], "_animatorBinder", binder);
                Placeholders.Set(pool[i], "_collider", visual.GetComponent<BoxCollider>());
                Placeholders.Fill(pool[i], van, 1);
            }
            Placeholders.Set(system, "_vansPool", pool);
        }

        /// <summary>A decoration scene: the camera bounds of this evolution's market.</summary>
        private static void Decorations()
        {
            new GameObject("cameraBound1").transform.position = new Vector3(-25f, 0f, -35f);
            new GameObject("cameraBound2").transform.position = new Vector3(25f, 0f, 20f);
        }

        private static T Root<T>() where T : Component =>
            SceneManager.GetSceneByName(GameScene.MarketScene).GetRootGameObjects().Select(root => root.GetComponent<T>()).First(c => c != null);
    }
}
