/*
 * Runs the market gameplay scene. Init loads the saved market, initialises the subsystems in a set
 * order, rebuilds visuals and starts the first pending tutorial. Update then ticks each subsystem
 * once per frame while running. It completes the unit-walk job at the start of the frame and
 * schedules the next one after walk events are handled, so the job runs alongside the other ticks.
 * When the market model reports it is ready to evolve, a coroutine plays an animation. Midway
 * through, it wipes cars, people and generators, saves a fresh model that keeps some progress, and
 * reruns Init. The class also computes video power-up timestamps against server time.
 */
using Zaltanix.IdleMarket.Boosters;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Parking.MoneyVans;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.PathFinding;
using Zaltanix.IdleMarket.Quests;
using Zaltanix.IdleMarket.Saves;
using Zaltanix.IdleMarket.Selection;
using Zaltanix.IdleMarket.Tutorial;
using Zaltanix.IdleMarket.UI;
using Zaltanix.IdleMarket.UI.Buttons;
using Zaltanix.IdleMarket.VIP;
using Zaltanix.IdleMarket.Evolution;
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using zaltanix.kernel;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Messaging;
using Zaltanix.UnitWalk;
using DG.Tweening;
using Game.Scripts.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using PremiumResearch = Zaltanix.IdleMarket.PremiumResearch;

namespace Zaltanix.IdleMarket
{
    public class GameplaySystem : MonoBehaviour
    {
        /// <summary>
        /// Its click toggles between Pause and Resume, and the listener is bound again in Init.
        /// </summary>
        public MarketButton _pauseButton;

        [Inject] protected IMessageBus MessageBus { get; private set; }
        [Inject] public MarketSystem MarketSystem { get; private set; }
        [Inject] public UISystem UiSystem { get; private set; }
        [Inject] public MoneyVanSystem MoneyVanSystem { get; private set; }
        [Inject] public TutorialSystem TutorialSystem { get; private set; }
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private MarketGameStaticModel _gameStaticModel;
        [Inject] private PeopleSystem _peopleSystem;
        [Inject] private AudioSystem _audioSystem;
        [Inject] private VIPSystem _peopleVIPSystem;
        [Inject(Id="gameplay")] private Pool.GameObjectPool _gameplayPool;
        [Inject] private DiContainer _container;
        [Inject] private SelectSystem _selectSystem;
        [Inject] private CheckoutSystem _checkoutSystem;
        [Inject] private SaveSystem _saveSystem;
        [Inject] private CarSystem _carSystem;
        [Inject] private PathFindingSystem _pathFindingSystem;
        [Inject] private PremiumResearch.PremiumResearchController _premiumResearchController;
        [Inject] public BoostersSystem BoostersSystem;
        [Inject] private KernelSettings _kernelSettings;
        [Inject(Id="localplayer")] protected UserModel _userModel;
        [Inject] private QuestController _questController;
        [Inject] private UnitWalkSystem _unitWalkSystem;
        [Inject] private MarketAnalytics _marketAnalytics;

        private Dictionary<string, GeneratorControllerBase> _generatorControllers = new Dictionary<string, GeneratorControllerBase>();

        private EvolutionAnimationController _evolutionAnimationController;

        [System.Serializable]
        class ZoneEntry
        {
            public string name;
            public GeneratorControllerBase controller;
        }

        public MarketModel GetMarketModel()
        {
            return MarketSystem.GetModel();
        }

        /// <summary>
        /// Update runs only while this is true. The evolution coroutine clears it, and it is set
        /// again when the animation finishes.
        /// </summary>
        public bool IsRunning { get; private set; }

        public void Pause()
        {
            IsRunning = false;
            // Only tweens tagged with the id "Gameplay" are paused. Tweens with other ids or none
            // keep playing.
            DOTween.Pause("Gameplay");
        }

        public void Resume()
        {
            IsRunning = true;
            DOTween.Play("Gameplay");
        }

        void OnPauseButtonClicked()
        {
            if (IsRunning)
            {
                Pause();
            }
            else
            {
                Resume();
            }
        }
        
        /// <summary>
        /// This also runs a second time from OnChangeEvolutionVisuals, after the old market has
        /// been cleared.
        /// </summary>
        public void Init()
        {
            // Each call resets the walk clock to Time.time, but the native buffers are allocated
            // only on the first call.
            _unitWalkSystem.Initialize(Time.time);

            // Removing the handler first keeps a second Init from adding it twice. With two
            // handlers, one click would pause and then resume again.
            _pauseButton.onClick.RemoveListener(OnPauseButtonClicked);
            _pauseButton.onClick.AddListener(OnPauseButtonClicked);

            Application.targetFrameRate = 60;
            // Raises DOTween's capacity to 500 tweeners and 350 sequences up front.
            DOTween.SetTweensCapacity(500, 350);
            _gameplayPool.Init();

            // Gives the save system a back-reference before any loading happens.
            _saveSystem.gameplaySystem = this;

            _marketAnalytics.Initialize();
            _marketAnalytics.SubscribeToEvents();
            // The saved model reaches MarketSystem before the people, VIP, selection and
            // path-finding systems are initialised.
            MarketModel marketModel = _saveSystem.LoadMarketModel();
            MarketSystem.Init(marketModel);
            _peopleSystem.Init();
            _peopleVIPSystem.Init();
            _selectSystem.Init();
            _pathFindingSystem.Init();
            _premiumResearchController.Initialize();

            // Generators, decorations and market visuals are rebuilt from the loaded model only
            // after every subsystem above is initialised.
            MarketSystem.RefreshGeneratorControllers();

            MarketSystem.RefreshDecorations(null);

            MarketSystem.RefreshMarketVisuals();

            _pathFindingSystem.Manage();

            UiSystem.Initialize();

            _premiumResearchController.RefreshAll();
            
            MoneyVanSystem.Initialize();
            
            // An EvolutionAnimationController must be in a loaded scene. If there is none, this
            // returns null and the next call throws a NullReferenceException.
            _evolutionAnimationController = FindObjectOfType<EvolutionAnimationController>();
            _evolutionAnimationController.Initialize();

            // Update needs both IsRunning, which Resume sets, and _isInitialized to be true.
            Resume();
            _isInitialized = true;

            // Tutorial state is synced with the server, and finished tutorials are marked
            // complete, before one is chosen to start.
            TutorialSystem.SyncWithServer();
            TutorialSystem.CompleteFinishedTutorials();
    
            // At most one tutorial starts per Init: the first one in this fixed order that
            // ShouldStartTutorial accepts.
            if (TutorialSystem.ShouldStartTutorial(ETutorial.Basic))
            {
                TutorialSystem.StartTutorial(ETutorial.Basic);
            }
            else if (TutorialSystem.ShouldStartTutorial(ETutorial.UpgradeShop))
            {
                TutorialSystem.StartTutorial(ETutorial.UpgradeShop);
            }
            else if (TutorialSystem.ShouldStartTutorial(ETutorial.UpgradeParking))
            {
                TutorialSystem.StartTutorial(ETutorial.UpgradeParking);
            }
            else if (TutorialSystem.ShouldStartTutorial(ETutorial.UpgradeCheckout))
            {
                TutorialSystem.StartTutorial(ETutorial.UpgradeCheckout);
            }
            else if (TutorialSystem.ShouldStartTutorial(ETutorial.MoneyVans))
            {
                TutorialSystem.StartTutorial(ETutorial.MoneyVans);
            }
            else if (TutorialSystem.ShouldStartTutorial(ETutorial.BuildBackery))
            {
                TutorialSystem.StartTutorial(ETutorial.BuildBackery);
            }
            else if (TutorialSystem.ShouldStartTutorial(ETutorial.Evolution))
            {
                TutorialSystem.StartTutorial(ETutorial.Evolution);
            }
        }

        private bool _isInitialized = false;
        
        private void Update()
        {
            if (!IsRunning) return;
            if (!_isInitialized) return;

            // Finishes last frame's walk job before walk segments or the transforms it moves are
            // read or changed.
            _unitWalkSystem.EndJob();
            // Fires segment-completed callbacks for units whose segment ended before the current
            // walk time, then drops units queued for removal.
            _unitWalkSystem.ProcessEvents();

            float deltaTime = Time.deltaTime;

            // Advances the walk clock and schedules a new job, which stays in flight until EndJob
            // at the start of the next frame or in EvolveMarket.
            _unitWalkSystem.StartJob(Time.deltaTime);
            
            _selectSystem.Tick(deltaTime);
            MarketSystem.Tick(deltaTime);
            _peopleSystem.Tick(deltaTime);
            _peopleVIPSystem.Tick(deltaTime);
            _carSystem.Tick(deltaTime);
            _checkoutSystem.PlacePeopleOnCheckouts();
            MoneyVanSystem.Tick(Time.deltaTime);

            // Deleted people and cars are cleared only after every system has ticked this frame.
            _peopleSystem.ProcessDeletedPeople();
            _carSystem.ProcessDeletedCars();

            // Clearing _isInitialized makes Update return early until Init sets it again, so
            // EvolveMarket is triggered only once.
            if(MarketSystem.GetModel().readyToEvolve)
            {
                _isInitialized = false;
                EvolveMarket();
            }

            UiSystem.Tick(deltaTime);

            BoostersSystem.Tick(deltaTime);

            _audioSystem.UpdateSystem(deltaTime);
        }

        /// <summary>
        /// Unity calls this with true when the app goes to the background and with false when it
        /// returns. Each case is posted as its own event on the message bus.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if(pause == false)
            {
                MessageBus.Notify(new GameReturnsFromBackgroundEvent());
            }
            else
            {
                MessageBus.Notify(new GameGoesToBackgroundEvent());
            }
        }

        private void EvolveMarket()
        {
            // Completes the job scheduled earlier this frame. While _isInitialized is false,
            // Update schedules no new one.
            _unitWalkSystem.EndJob();
            StartCoroutine(PlayEvolutionAnimation());
        }

        private IEnumerator PlayEvolutionAnimation()
        {
            // Unity's null check is also true for a destroyed controller. In that case the
            // coroutine ends without evolving.
            if (_evolutionAnimationController == null)
                yield break;

            // Pause gameplay
            IsRunning = false;

            // Start evolution animation
            _evolutionAnimationController.StartAnimation(
                MarketSystem.GetModel().evolution,
                OnChangeEvolutionVisuals,
                OnEvolutionAnimationFinished);
        }

        private void OnChangeEvolutionVisuals()
        {
            Debug.Log("#Evolution# Changing visuals for market evolution.");

            // Clear all game objects
            _carSystem.DeleteAll();
            // All cars, people and generators are removed so that Init can rebuild the market from
            // an empty scene.
            _peopleSystem.DeleteAll();
            MarketSystem.DeleteAllGenerators();

            // The evolution level is recorded as a statistic before the statistics are carried
            // into the new save.
            MarketSystem.SetStatistic("REACH_EVOLUTION", MarketSystem.GetModel().evolution);
            // The new save starts from the initial model. Only evolution, customers served,
            // statistics, current quest and the video power-up end time carry over, and everything
            // else starts fresh.
            SaveModel saveModel = SaveModel.CreateInitialModel(_gameStaticModel);
            saveModel.evolution = MarketSystem.GetModel().evolution;
            saveModel.customersServed = MarketSystem.GetModel().customersServed;
            saveModel.statistics = MarketSystem.GetModel().statistics;
            saveModel.currentQuest = MarketSystem.GetModel().currentQuest;
            saveModel.finishVideoPowerUpTimestamp = MarketSystem.GetModel().finishVideoPowerUpTimestamp;
            _saveSystem.Save(saveModel);

            // Stops every active walker and empties the unit lists before Init runs again. The
            // native buffers and assigned handles are kept.
            _unitWalkSystem.Reset();

            // Init reloads the market from the save just written, then starts a tutorial if one is
            // due.
            Init();
        }

        private void OnEvolutionAnimationFinished()
        {
            // Unpause gameplay
            IsRunning = true;

            Debug.Log("Evolution finished");

            // The scene must have been loaded under exactly this name for the unload to find it.
            SceneManager.UnloadSceneAsync("Market - Evolution Animation");

            // Each camera bound comes from a scene object with that name if one exists. Otherwise
            // the bound is set to null, so no bound from before evolution remains.
            GameObject bound = GameObject.Find("cameraBound1");
            if (bound != null)
            {
                UiSystem.WorldCameraMovement.priorityBound1 = bound.transform;   
            }
            else
            {
                UiSystem.WorldCameraMovement.priorityBound1 = null;
            }
            
            bound = GameObject.Find("cameraBound2");
            if (bound != null)
            {
                UiSystem.WorldCameraMovement.priorityBound2 = bound.transform;   
            }
            else
            {
                UiSystem.WorldCameraMovement.priorityBound2 = null;
            }

            UiSystem.ShowMainMenu(0.2f);
        }

        public void AddVideoPowerUp()
        {
            int currentTimestamp = _serverTimeController.GetServerTimestamp();
            MarketModel model = GetMarketModel();
            
            // The tally grows only when the video wait from GetVideoBonusTimeLeft has run out.
            if (IsMultiplyPriceLocked() == false)
            {
                // Increament tally of videos watched for ad campaigns
                model.videosWatchedForAdCampaign++;
            }
            
            // An expired power-up restarts from now, and an active one is extended from its
            // current end. For example, with a duration of 300: end 1000 and now 900 gives 1300,
            // while end 1000 and now 1100 gives 1400.
            if (model.finishVideoPowerUpTimestamp < currentTimestamp)
            {
                model.finishVideoPowerUpTimestamp = currentTimestamp + GetVideoBonusDuration();
            }
            else
            {
                model.finishVideoPowerUpTimestamp = model.finishVideoPowerUpTimestamp + GetVideoBonusDuration();
            }

            // Caps the end at now plus the maximum duration. For example, with a maximum of 600
            // and now 900, an end of 1600 is cut to 1500.
            if (model.finishVideoPowerUpTimestamp > currentTimestamp + GetMaxVideoPowerUpDuration())
            {
                model.finishVideoPowerUpTimestamp = currentTimestamp + GetMaxVideoPowerUpDuration();
            }
        }

        public bool IsMultiplyPriceLocked()
        {
            return GetVideoBonusTimeLeft() > 0;
        }

        /// <summary>
        /// Goes negative once the power-up's end timestamp has passed.
        /// </summary>
        public int GetVideoMultiplierTimeLeft()
        {
            int finish = GetMarketModel().finishVideoPowerUpTimestamp;
            int current = _serverTimeController.GetServerTimestamp();
            return finish - current;
        }

        /// <summary>
        /// Time left until another video reward is allowed: the last video reward time plus the
        /// configured wait, minus server time. A value of zero or less means the wait is over.
        /// </summary>
        public int GetVideoBonusTimeLeft()
        {
            int currentTimestamp = _serverTimeController.GetServerTimestamp();
            return _userModel.video_reward_time + MarketConfigurationStaticModel.videoWaitTime - currentTimestamp;
        }
        
        /// <summary>
        /// The configured base duration plus the market's own increase, in the same units as the
        /// server timestamp.
        /// </summary>
        public int GetVideoBonusDuration()
        {
            return MarketConfigurationStaticModel.videoPowerUpDuration + GetMarketModel().videoPowerUpTimeIncrease;
        }

        public int GetMaxVideoPowerUpDuration()
        {
            return MarketConfigurationStaticModel.maxVideoPowerUpDuration + GetMarketModel().maxVideoPowerUpTimeIncrease;
        }
        
        /// <summary>
        /// Disposes the walk system's native buffers when this object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            _unitWalkSystem.Finish();    
        }
    }
}
