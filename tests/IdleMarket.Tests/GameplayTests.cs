/*
 * Drives the whole game through the test host: start-up, saving and loading, pause and background,
 * evolution, offline earnings, the video power-up, VIP cars, boosters, quests, reviews, reminders,
 * analytics, money vans and tutorial graphs. Each test calls Start, which loads the scene,
 * subscribes _sent to selected bus events and to the global login error, takes the local player's
 * UserModel from the project container, and only then starts the scene. Assertions count events in
 * _sent or read the market through the Gameplay, Model, Market and Popups shortcuts. Start can be
 * called again within a test to reload from the existing save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Scripts.Events;
using HutongGames.PlayMaker;
using IdleMarket.Host;
using Newtonsoft.Json.Linq;
using Services.Achievements;
using Services.Analytics;
using Services.GameServer;
using Services.Push;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.IdleMarket;
using Zaltanix.IdleMarket.Boosters;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Events;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Parking.MoneyVans;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.Tutorial;
using Zaltanix.IdleMarket.UI;
using Zaltanix.IdleMarket.UI.Buttons;
using Zaltanix.IdleMarket.UI.Popups;
using Zaltanix.IdleMarket.Utils;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Audio.View;
using Zaltanix.IdleMarket.Utils.Android;
using Zaltanix.IdleMarket.Utils.iOS;
using Zaltanix.IdleMarket.VIP;
using Zaltanix.Core.Analytics;
using Zaltanix.Messaging;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using Zenject;

namespace IdleMarket.Tests
{
    /// <summary>Start-up, saves, the game loop, evolution, offline earnings, vans, VIPs, boosters, quests, tutorials, reviews, reminders, analytics.</summary>
    public class GameplayTests
    {
        /// <summary>
        /// Collects every subscribed event in arrival order. It is never cleared within a test, so
        /// Count&lt;T&gt; totals all starts of that test.
        /// </summary>
        private readonly List<IMessageBusEvent> _sent = new List<IMessageBusEvent>();
        /// <summary>
        /// Set by Start. Holds the local player's user, its id and its gems.
        /// </summary>
        private UserModel _user;

        /// <summary>
        /// The shortcuts look up the scene on every access, so after a restart they follow the new
        /// scene.
        /// </summary>
        private static GameplaySystem Gameplay => GameScene.Find<GameplaySystem>();
        private static MarketModel Model => Gameplay.GetMarketModel();
        private static MarketSystem Market => Gameplay.MarketSystem;
        private static UIPopups Popups => GameScene.Find<UISystem>().Popups;

        /// <summary>TestGame.Start, listening to the bus first.</summary>
        private void Start(float seconds = 1f, bool freshSave = true)
        {
            // Without freshSave the save folder is kept, so the game continues the previous save.
            if (freshSave)
            {
                TestGame.NewSaveFolder();
            }
            GameScene.Load();
            DiContainer project = ProjectContext.Instance.Container;
            var bus = project.Resolve<IMessageBus>();
            // A local generic helper that subscribes the event list for event type T.
            void Listen<T>() where T : IMessageBusEvent => bus.Subscribe<T>(_sent.Add);
            Listen<GameStartedEvent>(); Listen<GameGoesToBackgroundEvent>(); Listen<GameReturnsFromBackgroundEvent>();
            Listen<MoneyVanClaimedEvent>(); Listen<MarketEvolvedEvent>(); Listen<BoosterStartedEvent>(); Listen<BoosterDismissedEvent>();
            // The login error is subscribed through the global subscriber instead of the market
            // bus.
            project.Resolve<Zaltanix.Kernel.IMessageBusGlobalSubscriber>().Subscribe<zaltanix.kernel.LoginErrorEvent>(_sent.Add);
            var player = new Player();
            // Injection fills Player.User from the UserModel bound with the id "localplayer".
            project.Inject(player);
            _user = player.User;
            // The scene starts only after the subscriptions, so GameStartedEvent raised during
            // start-up is recorded.
            GameScene.Start();
            GameScene.Run(seconds);
        }

        /// <summary>
        /// A holder the container can inject, used to reach the id-bound UserModel.
        /// </summary>
        private class Player
        {
            [Inject(Id = "localplayer")] public UserModel User;
        }

        /// <summary>A serialized or private field (buttons of a popup, a state) as the editor shows it.</summary>
        private static T Field<T>(object target, string name) => Placeholders.Get<T>(target, name);

        private int Count<T>() => _sent.OfType<T>().Count();

        [Fact]
        public void StartBuildsTheMarketAndStartsTheTutorial()
        {
            // Two seconds let the splash screen go.
            Start(2f);
            Assert.Null(GameScene.Find<zaltanix.game.ui.SplashScreen>());
            Assert.True(Gameplay.IsRunning);
            Assert.NotEmpty(Model.generatorControllers);
            Assert.True(Gameplay.TutorialSystem.IsAnyTutorialRunning);
            Assert.Equal(1, Count<GameStartedEvent>());
            Assert.True(SceneManager.GetSceneByName("Market - Decorations 1").isLoaded);
        }

        [Fact]
        public void SaveIsContinuedAndLoadTakesEachBranch()
        {
            Start();
            Market.AddMoneyAmount(500);
            // Sending the app to the background writes the save that the next Start continues.
            EngineLoop.SendApplicationPause(true);
            Start(freshSave: false);
            Assert.Equal(500, Model.money, 3);

            // The login tells that the server keeps a save: a new install (no local save) gets it back, a corrupt
            // local save starts fresh, a server save that is no market starts fresh (download error).
            string local = Path.Combine(Application.persistentDataPath, "market.json");
            // With the local file deleted, the money comes back from the server save and the user
            // has an id.
            File.Delete(local);
            Start(freshSave: false);
            Assert.Equal(500, Model.money, 3);
            Assert.NotEmpty(_user.Id);

            // An unparsable local save makes the game start with zero money.
            File.WriteAllText(local, "{ money: ");
            Start(freshSave: false);
            Assert.Equal(0, Model.money, 3);

            // Exactly one server copy of the save is expected.
            string server = Directory.GetFiles(GameServer.DataFolder, "market.json", SearchOption.AllDirectories).Single();
            Market.AddMoneyAmount(500);
            EngineLoop.SendApplicationPause(true);
            File.Delete(local);
            // The server body is not a readable market: the game starts fresh, writes a new local
            // save and raises no login error.
            File.WriteAllText(server, "{ \"body\": \"{ money: \", \"data_time\": 1 }");
            Start(freshSave: false);
            Assert.Equal(0, Model.money, 3);
            Assert.True(File.Exists(local));
            Assert.Equal(0, Count<zaltanix.kernel.LoginErrorEvent>());

            // Any other server error raises the login error on the global bus.
            EngineLoop.SendApplicationPause(true);
            File.Delete(local);
            // An unparsable server file raises exactly one login error over the whole test.
            File.WriteAllText(server, "{ body: ");
            Start(freshSave: false);
            Assert.Equal(1, Count<zaltanix.kernel.LoginErrorEvent>());
        }

        [Fact]
        public void PauseButtonAndBackground()
        {
            Start();
            float time = Model.elapsedTime;

            // Tapping pause stops the game, and elapsedTime stays frozen for the two seconds.
            EngineLoop.Tap(Gameplay._pauseButton.gameObject);
            GameScene.Run(2f);
            Assert.False(Gameplay.IsRunning);
            Assert.Equal(time, Model.elapsedTime);

            EngineLoop.Tap(Gameplay._pauseButton.gameObject);
            GameScene.Run(2f);
            Assert.True(Gameplay.IsRunning);

            // One background and one return give exactly one event each.
            EngineLoop.SendApplicationPause(true);
            EngineLoop.SendApplicationPause(false);
            Assert.Equal(1, Count<GameGoesToBackgroundEvent>());
            Assert.Equal(1, Count<GameReturnsFromBackgroundEvent>());
        }

        [Fact]
        public void EvolutionCutSceneRebuildsTheMarket()
        {
            Start();
            Market.AddMoneyAmount(100);

            Market.BuyEvolution();
            GameScene.Run(3f);
            // The ambient channel is reached through the AudioSystem's private _channels
            // dictionary.
            var ambient = Field<Dictionary<AudioSystem.ECategory, AudioChannelView>>(GameScene.Find<AudioSystem>(), "_channels")[AudioSystem.ECategory.AMBIENTE].Model;
            // Ambient volume is down at 3 seconds into the cut scene and back to 1 by 12 seconds.
            Assert.Equal(0, ambient.volume);
            GameScene.Run(9f);
            Assert.Equal(1, ambient.volume);
            Assert.Equal(1, Model.evolution);
            // The first evolution multiplier is 5, and the money is reset to 0.
            Assert.Equal(5, Model.evolutionMultiplier);
            Assert.Equal(0, Model.money, 3);
            Assert.True(SceneManager.GetSceneByName("Market - Decorations 2").isLoaded);
            Assert.Contains(AchievementPlatform.Unlocked, id => id.Contains("EXPANSION_01"));
            Assert.Equal(1, Count<MarketEvolvedEvent>());

            // The next evolution's multiplier is the product of each level's (x5, then x3).
            GameScene.Container.Resolve<MarketGameStaticModel>().GetMarketEvolutionFor(2).multiplier = 3;
            Market.BuyEvolution();
            GameScene.Run(12f);
            Assert.Equal(15, Model.evolutionMultiplier);

            // The pause button still works after the rebuild.
            EngineLoop.Tap(Gameplay._pauseButton.gameObject);
            Assert.False(Gameplay.IsRunning);
        }

        /// <summary>A market with every tutorial done, put to the background and its save dated five hours back.</summary>
        private void StartAndLeaveFiveHoursAgo()
        {
            Start();
            // Every tutorial is finished first.
            foreach (ETutorial id in Enum.GetValues(typeof(ETutorial)))
            {
                Gameplay.TutorialSystem.FinishTutorial(id);
            }
            // Backgrounding writes the local save.
            EngineLoop.SendApplicationPause(true);
            string local = Path.Combine(Application.persistentDataPath, "market.json");
            JObject save = JObject.Parse(File.ReadAllText(local));
            // Moves the saved timestamp back 5 x 3600 = 18000 seconds, so the next start sees five
            // hours offline.
            save["timestamp"] = (int)save["timestamp"] - 5 * 3600;
            File.WriteAllText(local, save.ToString());
        }

        [Fact]
        public void OfflineEarningsAndTheGeneralManager()
        {
            StartAndLeaveFiveHoursAgo();
            // Reloading the aged save shows the welcome-back menu with money pending.
            Start(freshSave: false);
            Assert.True(GameScene.Find<UISystem>().welcomeBackMenu.IsVisible);
            Assert.True(Model.moneyPending > 0);

            int now = GameScene.Container.Resolve<ServerTimeController>().GetServerTimestamp();
            // Pending money is cleared before each simulation, so the two runs over the same five
            // hours start alike.
            Model.moneyPending = 0;
            double free = Market.SimulateMarketProduction(now - 5 * 3600, now);
            // Adding a GENERAL_MANAGER entry to the premium researches gives the player that
            // research.
            GameScene.Container.Resolve<MarketGameDynamicModel>().premiumResearches["GENERAL_MANAGER"] = new PremiumResearchDynamicModel();
            Model.moneyPending = 0;
            double manager = Market.SimulateMarketProduction(now - 5 * 3600, now);
            // With the manager, the same five hours earn more than twice as much.
            Assert.True(manager > 2 * free, $"{manager} vs {free}");
        }

        [Fact]
        public void OfflineEarningsAreCreditedWhenATutorialStartsBeforeTheWelcomeBack()
        {
            StartAndLeaveFiveHoursAgo();
            // Loads and starts directly instead of through Start, so the test controls each frame.
            GameScene.Load();
            bool started = false;
            GameScene.Start(() => started = true);
            // Steps at most 200 x 0.05 = 10 seconds until the gameplay exists and has money
            // pending.
            for (int i = 0; i < 200 && !(Gameplay != null && Model.moneyPending > 0); i++)
            {
                EngineLoop.Step(0.05f);
            }
            double pending = Model.moneyPending, money = Model.money;
            var player = new Player();
            ProjectContext.Instance.Container.Inject(player);
            // The tutorial flag is set on the user before the welcome-back can show.
            player.User.isTutorialRunning = true;
            GameScene.Run(1f);
            Assert.True(started);
            Assert.True(pending > 0);
            // The pending amount is credited exactly and the pending amount cleared.
            Assert.Equal(money + pending, Model.money);
            Assert.Equal(0, Model.moneyPending);
        }

        [Fact]
        public void VideoPowerUpDoublesProductionUpToTheMaximum()
        {
            Start();
            double production = Model.TotalProductionPerSecond;

            Gameplay.AddVideoPowerUp();
            // One power-up leaves between one bonus duration and one second less.
            Assert.InRange(Gameplay.GetVideoMultiplierTimeLeft(), Gameplay.GetVideoBonusDuration() - 1, Gameplay.GetVideoBonusDuration());
            // One power-up doubles total production.
            Assert.Equal(2 * production, Model.TotalProductionPerSecond, 3);

            Gameplay.AddVideoPowerUp();
            Gameplay.AddVideoPowerUp();
            // Further power-ups are capped at the maximum duration, and each watch is counted.
            Assert.InRange(Gameplay.GetVideoMultiplierTimeLeft(), Gameplay.GetMaxVideoPowerUpDuration() - 1, Gameplay.GetMaxVideoPowerUpDuration());
            Assert.Equal(3, Model.videosWatchedForAdCampaign);
        }

        [Fact]
        public void VipCarIsClaimedOrSentAway()
        {
            Start();
            var vip = GameScene.Container.Resolve<VIPSystem>();
            CarVIPController NextCar()
            {
                // Waits 181 seconds for a VIP car, taps the newest one, then gives its popup half
                // a second.
                GameScene.Run(181f, 0.5f);
                CarVIPController car = vip.FindCar(vip.NewestVIPCarId);
                EngineLoop.Tap(car.View.gameObject);
                GameScene.Run(0.5f);
                return car;
            }

            CarVIPController first = NextCar();
            var popup = Assert.IsType<WatchVIPVideoPopup>(Popups.CurrentPopup);
            double money = Model.money;
            EngineLoop.Tap(Field<MarketButton>(popup, "_watchVideoButton").gameObject);
            // Watching the video pays in money or in gems.
            Assert.True(Model.money > money || _user.resources["gems"].Value > 0);
            Assert.Null(Popups.CurrentPopup);
            // The car's Status is read as an object and compared by name.
            Assert.Equal("EXITTING", Field<object>(first, "Status").ToString());

            CarVIPController second = NextCar();
            money = Model.money;
            // Closing the popup without watching sends the car away unpaid, and its people are no
            // longer VIP.
            EngineLoop.Tap(Field<MarketButton>(Popups.CurrentPopup, "CloseButton").gameObject);
            Assert.Equal("EXITTING", Field<object>(second, "Status").ToString());
            Assert.All(second.Model.peopleInside, person => Assert.False(vip.IsVIPPerson(person.GetModel().id)));
            Assert.Equal(money, Model.money);
        }

        [Fact]
        public void BoosterOfferIsDismissedOrWatched()
        {
            Start();
            Gameplay.TutorialSystem.FinishTutorial(ETutorial.Basic);
            WatchVideoForBoosterPopup NextOffer()
            {
                // Polls in half-second steps, at most 700 of them, until a booster offer popup
                // shows.
                for (int i = 0; i < 700 && !(Popups.CurrentPopup is WatchVideoForBoosterPopup); i++)
                {
                    GameScene.Run(0.5f, 0.5f);
                }
                return Assert.IsType<WatchVideoForBoosterPopup>(Popups.CurrentPopup);
            }

            // Closing the offer counts as one dismissal.
            EngineLoop.Tap(Field<MarketButton>(NextOffer(), "CloseButton").gameObject);
            Assert.Equal(1, Count<BoosterDismissedEvent>());

            // Left alone past show_time, the offer is dismissed and its popup hidden (or showing another booster's offer).
            WatchVideoForBoosterPopup expiring = NextOffer();
            // Waits up to 25 seconds for the unanswered offer to be dismissed.
            for (int i = 0; i < 50 && Count<BoosterDismissedEvent>() < 2; i++)
            {
                GameScene.Run(0.5f, 0.5f);
            }
            GameScene.Run(0.5f);
            BoosterType expired = _sent.OfType<BoosterDismissedEvent>().Last().BoosterType;
            // The auto-property's backing field gives the popup's booster. The popup is either
            // hidden or offering a different booster.
            Assert.False(expiring.gameObject.activeSelf && Field<BoosterType>(expiring, "<BoosterType>k__BackingField") == expired);

            // Watching starts the booster, and within 6 seconds more people are in the market.
            EngineLoop.Tap(Field<MarketButton>(NextOffer(), "WatchVideoButton").gameObject);
            Assert.Equal(1, Count<BoosterStartedEvent>());
            int people = Model.people.Count;
            GameScene.Run(6f);
            Assert.True(Model.people.Count > people, $"{Model.people.Count} <= {people}");
        }

        [Fact]
        public void MoneyGemsAndStatisticsDriveTheQuests()
        {
            // Twenty seconds of play earn money, and the REACH_MONEY statistic matches it.
            Start(20f);
            Assert.True(Model.money > 0);
            Assert.Equal(Model.money, Market.GetStatistic("REACH_MONEY", 0), 3);

            Assert.Equal("BUILD_BAKERY", Model.currentQuest);
            // Each statistic or money target that is met moves currentQuest to the next quest in
            // the chain.
            Market.AddToStatistic("BUILD_BAKERY", 1);
            Assert.Equal("REACH_MONEY_10K", Model.currentQuest);
            Market.AddMoneyAmount(10000);
            Assert.Equal("REACHGROCERY_LEVEL_25", Model.currentQuest);
            // Level 24 is short of 25, so the quest stays.
            Market.SetStatistic("REACHGROCERY_LEVEL", 24);
            Assert.Equal("REACHGROCERY_LEVEL_25", Model.currentQuest);

            // Gems are kept on the user: 5 - 2 = 3.
            Market.AddGems(5);
            Market.SpendGems(2);
            Assert.Equal(3, _user.resources["gems"].Value);
        }

        [Fact]
        public void ReviewIsAskedAtMostThreeTimes()
        {
            Start();
            Gameplay.TutorialSystem.FinishTutorial(ETutorial.Basic);
            var review = GameScene.Container.Resolve<ReviewSystem>();
            // Asks for a review on each shop build.
            review.HasToAskForReviewOnShopBuild = true;
            Market.AddMoneyAmount(1e12);
            // Four shops are built, yet only three asks are made.
            foreach (string shop in new[] { "BAKERY", "BUTCHER", "FISHMONGER", "DAIRY" })
            {
                Assert.True(Market.LevelUpGenerator(shop));
            }
            Assert.Equal(3, review.AskCount);
            Assert.IsType<BinaryChoicePopup>(Popups.CurrentPopup);

            FsmString Text(string value) => new FsmString { Value = value };
            // A PlayMaker graph holding three review actions, run in the order they were added.
            var fsm = new GameObject("Review").AddComponent<PlayMakerFSM>();
            fsm.Actions.Add(new AskForGooglePlayReview { TitleKey = Text("REVIEW_TITLE"), MessageKey = Text("REVIEW_DESCRIPTION") });
            fsm.Actions.Add(new AskForGooglePlayReview { TitleKey = Text("REVIEW_TITLE"), MessageKey = Text("REVIEW_DESCRIPTION") });
            fsm.Actions.Add(new AskForAppStoreReview { TitleKey = Text("REVIEW_TITLE"), MessageKey = Text("REVIEW_DESCRIPTION"), AppId = Text("1") });
            // The second action shows the popup again while the first one's hide still plays.
            for (int i = 0; i < 2; i++)
            {
                GameScene.Run(0.5f);
                Assert.True(EngineLoop.Tap(Field<MarketButton>(Assert.IsType<BinaryChoicePopup>(Popups.CurrentPopup), "_acceptButton").gameObject));
            }
            Assert.True(fsm.IsFinished);
        }

        [Fact]
        public void ReviewRequestCallsBackOnEveryPlatform()
        {
            Start();
            int finished = 0;
            // The callback counts completions. It must run once whether or not a choice popup
            // appears.
            GameScene.Container.Resolve<ReviewSystem>().AskForReview(() => finished++);
            // Where a choice popup shows, it is cancelled after its half-second show.
            if (Popups.CurrentPopup is BinaryChoicePopup choice)
            {
                GameScene.Run(0.5f);
                Assert.True(EngineLoop.Tap(Field<MarketButton>(choice, "_cancelButton").gameObject));
            }
            Assert.Equal(1, finished);
        }

        [Fact]
        public void RemindersAndAnalytics()
        {
            Start();
            DiContainer project = ProjectContext.Instance.Container;
            // The SDK behind each analytics provider is read from its private Sdk field.
            AnalyticsSdk ga = Field<AnalyticsSdk>(project.Resolve<GameAnalyticsProvider>(), "Sdk");
            AnalyticsSdk fb = Field<AnalyticsSdk>(project.Resolve<FacebookAnalyticsProvider>(), "Sdk");
            int gaSent = ga.EventsSent, fbSent = fb.EventsSent;

            Market.AddMoneyAmount(1e6);
            Market.LevelUpGenerator("BAKERY");
            // A shop level-up reaches the first SDK only.
            Assert.True(ga.EventsSent > gaSent);
            Assert.Equal(fbSent, fb.EventsSent);
            Market.BuyEvolution();
            // An evolution sends exactly one event to the second SDK.
            Assert.Equal(fbSent + 1, fb.EventsSent);

            // A running power-up makes backgrounding schedule the VIDEO_MULTIPLIER reminder.
            Gameplay.AddVideoPowerUp();
            EngineLoop.SendApplicationPause(true);
            // Backgrounding pauses analytics and schedules the reminders, and returning resumes
            // analytics.
            Assert.True(ga.IsPaused);
            Assert.Contains(LocalNotifications.Scheduled, n => n.data == "MANAGER" && n.title == "Idle Market");
            Assert.Contains(LocalNotifications.Scheduled, n => n.data == "VIDEO_MULTIPLIER");
            EngineLoop.SendApplicationPause(false);
            Assert.False(ga.IsPaused);
        }

        [Fact]
        public void MoneyVanIsTappedAndLeaves()
        {
            Start();
            // For 100 seconds before the MoneyVans tutorial is finished, no van appears.
            GameScene.Run(100f, 0.5f);
            Assert.Null(GameScene.Find<MoneyVanView>());
            Gameplay.TutorialSystem.FinishTutorial(ETutorial.MoneyVans);
            MoneyVanView van = null;
            // Polls in half-second steps for up to 400 seconds until a van is found.
            for (int i = 0; i < 800 && van == null; i++)
            {
                GameScene.Run(0.5f, 0.5f);
                van = GameScene.Find<MoneyVanView>();
            }
            // While the van drives in it cannot be tapped, and VanDriveSeconds later it can.
            Assert.False(van.IsInteractable);
            GameScene.Run(GameplayScene.VanDriveSeconds + 0.5f);
            Assert.True(van.IsInteractable);

            double before = Model.money;
            // A tap pays one second of total production times the van's multiplier.
            double pay = Model.TotalProductionPerSecond * van.model.Multiplier;
            Assert.True(pay > 0);
            EngineLoop.Tap(van.VisualElement);

            Assert.Equal(before + pay, Model.money, 3);
            Assert.Equal(1, Market.GetStatistic("TRUCKS_COLLECTED", 0));
            Assert.Equal(1, Count<MoneyVanClaimedEvent>());
            // After another drive the van's object is inactive.
            GameScene.Run(GameplayScene.VanDriveSeconds + 0.5f);
            Assert.False(van.gameObject.activeSelf);
        }

        [Fact]
        public void TutorialGraphRunsItsActions()
        {
            // Starts without running any time, so the actions are added before the tutorial graph
            // plays.
            Start(0f);
            var tutorials = GameScene.Find<TutorialSystem>();
            var fsm = tutorials.transform.Find("Tutorial Basic").GetComponent<PlayMakerFSM>();
            var van = new SpawnMoneyVanParked();
            // The added actions run in this order, and the dialog waits for a tap.
            fsm.Actions.AddRange(new FsmStateAction[]
            {
                new DisableCarSpawning(),
                new EnsureMinimumMoney { Money = new FsmInt { Value = 300 } },
                van,
                new ShowDialog { MessageKey = new FsmString { Value = "BAKERY" }, MessageSheet = new FsmString { Value = "SHOPS" }, HideOnExit = new FsmBool { Value = true } },
                new CompleteTutorialStep { Tutorial = ETutorial.Basic, Step = new FsmInt { Value = 1 } },
                new FinishTutorial { Tutorial = ETutorial.Basic },
            });
            GameScene.Run(0.5f);
            var dialog = tutorials.GetComponentInChildren<TutorialDialog>();
            // The BAKERY key in the SHOPS sheet shows as "Bakery".
            Assert.Equal("Bakery", dialog.GetComponent<TMPro.TMP_Text>().text);
            // Tapping the dialog's button lets the remaining actions run.
            EngineLoop.Tap(dialog.GetComponentInChildren<UnityEngine.UI.Button>().gameObject);

            Assert.False(Market.IsCarSpawnEnabled);
            Assert.True(Model.money >= 300);
            // The parked van from the spawn action can be tapped at once.
            Assert.True(van.VanReferenceOutput.Value.GetComponentInParent<MoneyVanView>().IsInteractable);
            Assert.True(tutorials.IsCompleted(ETutorial.Basic));
            Assert.False(tutorials.IsAnyTutorialRunning);

            // After a restart from the save, the next tutorial, UpgradeShop, is active.
            Start(freshSave: false);
            Assert.True(Gameplay.TutorialSystem.transform.Find("Tutorial UpgradeShop").gameObject.activeSelf);
        }
    }
}
