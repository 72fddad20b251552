/*
 * Runs the idle market at runtime as a Unity component. It owns the MarketModel passed to Init and
 * uses it to spend and earn money, build and level shops, checkouts and parking, hire staff, and
 * buy research and evolutions. It also tracks the queues of people moving between parking, the
 * waiting zone, shops and checkouts. Many of these changes are announced on the message bus, and
 * statistic updates refresh quest progress. Tick advances the generator controllers and toggles
 * the manager notification, while SimulateMarketProduction converts an offline time span into
 * money and seated customers. Init must run before any member that reads the model.
 */
using System.Collections.Generic;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Frameworks.Achievements.Systems;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Events;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Parking;
using Zaltanix.IdleMarket.PathFinding;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.Quests;
using Zaltanix.IdleMarket.Saves;
using Zaltanix.IdleMarket.Shops;
using Zaltanix.IdleMarket.Utils;
using Zaltanix.IdleMarket.VIP;
using Zaltanix.Messaging;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Market
{
    /// <summary>
    /// Central market component. Every member that touches _model assumes Init has already stored a
    /// model; before that, they would dereference null.
    /// </summary>
    public class MarketSystem : MonoBehaviour
    {
        #region INJECTED
        /// <summary>
        /// Player-bound dynamic model. It is queried for the premium research that grants the
        /// general manager, and Init hands it to the quest controller.
        /// </summary>
        [Inject(Id = "localplayer")]
        protected MarketGameDynamicModel GameDynamicModel { get; private set; }

        [Inject(Id = "localplayer")]
        protected UserModel UserModel { get; private set; }

        [Inject]
        protected IMessageBus MessageBus { get; private set; }

        /// <summary>
        /// The only use in this class is Init deactivating its GameObject.
        /// </summary>
        [SerializeField]
        private Timer _timer;

        [SerializeField]
        private MarketView _view;

        /// <summary>
        /// Used by AddMoney to show a money popup at the paying person's world position.
        /// </summary>
        [SerializeField]
        public MarketVisualFeedbackSystem VisualFeedback;

        [Inject]
        private MarketGameStaticModel _marketStaticModel;

        [Inject]
        private AudioSystem _audioSystem;

        [Inject]
        public PeopleSystem PeopleSystem;

        /// <summary>
        /// Pool that provides generator controller objects in RefreshGeneratorControllers and takes
        /// them back in DeleteAllGenerators.
        /// </summary>
        [Inject(Id = "gameplay")]
        private GameObjectPool _gameplayPool;

        [Inject]
        private CheckoutSystem _checkoutSystem;

        [Inject]
        private PathFindingSystem _pathFindingSystem;

        [Inject]
        private CarSystem _carSystem;

        [Inject]
        private SaveSystem _saveSystem;

        [Inject]
        private QuestController _questController;

        [Inject]
        private IAchievementSystem _achievementSystem;

        #endregion

        /// <summary>
        /// Checked by PopulateMarket before it spawns any car. Init sets it to true, and the Enable
        /// and Disable methods toggle it.
        /// </summary>
        public bool IsCarSpawnEnabled { get; private set; }

        /// <summary>
        /// Null until Init is called. Every gameplay method reads or mutates this shared model
        /// directly.
        /// </summary>
        private MarketModel _model;

        /// <summary>
        /// Power-up window used when the player owns the general manager: 36000 time units,
        /// compared against the timestamp difference in SimulateMarketProduction.
        /// </summary>
        public const int PRO_MANAGER_TIME = 36000;
        /// <summary>
        /// Window without the general manager: 2 * 60 * 60 = 7200 units.
        /// </summary>
        public const int FREE_MANAGER_TIME = 2 * 60 * 60;

        public MarketView View
        {
            get { return _view; }
        }

        public ParkingController parkingController
        {
            get { return _model.parkingController; }
        }

        /// <summary>
        /// Chooses the power-up duration that SimulateMarketProduction uses as its manager window:
        /// 36000 with the general manager and 7200 without it.
        /// </summary>
        public int GeneralManagerTime
        {
            get
            {
                if (!HasGeneralManager)
                {
                    return FREE_MANAGER_TIME;
                }
                return PRO_MANAGER_TIME;
            }
        }

        public bool HasGeneralManager
        {
            // Any non-null research entry under this key counts as owning the manager, whatever
            // its level.
            get { return GameDynamicModel.GetPremiumResearch("GENERAL_MANAGER") != null; }
        }

        public int PeoplePurchasingInMarketCount
        {
            get { return PeopleSystem.PeoplePurchasingCount; }
        }

        /// <summary>
        /// True as soon as one unbuilt shop zone is both unlocked and affordable. Tick evaluates
        /// this every frame to show or hide the manager notification, so it scans all zones on each
        /// call.
        /// </summary>
        public bool CanBuildNewShop
        {
            get
            {
                foreach (var zone in _model.zones.Values)
                {
                    if (zone.isShop
                        && !zone.IsBuilt
                        && IsShopUnlocked(zone.id)
                        && _model.money >= zone.BuildCost)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool CanBuildBakery
        {
            get
            {
                // The dictionary indexer throws KeyNotFoundException if the model has no BAKERY
                // zone.
                GeneratorModel bakery = _model.zones["BAKERY"];
                return _model.money >= bakery.BuildCost;
            }
        }

        /// <summary>
        /// Stores the model and builds the view from it. It then recomputes the evolution
        /// multiplier from scratch as the product of the multipliers for levels 1 through the
        /// current evolution. For example, evolution 2 with multipliers 2 and 3 gives 6, and
        /// evolution 0 leaves it at 1. Next it initialises quests and finally announces that the
        /// game started.
        /// </summary>
        public void Init(MarketModel model)
        {
            IsCarSpawnEnabled = true;

            _model = model;
            _view.Init(model);

            // Reset to 1 first so that repeated Init calls do not compound the previous product.
            _model.evolutionMultiplier = 1;
            for (int i = 0; i < _model.evolution; i++)
            {
                _model.evolutionMultiplier *= _marketStaticModel.GetMarketEvolutionFor(i + 1).multiplier;
            }


            // Must come after _model is assigned, because the quest controller receives this
            // system and may read it.
            _questController.Init(this, GameDynamicModel);
            _timer.gameObject.SetActive(false);


            // Sent last so that listeners see a fully initialised market and view.
            MessageBus.Notify(new GameStartedEvent());
        }

        /// <summary>
        /// Returns the dictionary's live value collection, so adding or removing people while a
        /// caller enumerates it will break that enumeration.
        /// </summary>
        public Dictionary<int, PeopleModel>.ValueCollection GetPeopleList()
        {
            return _model.people.Values;
        }

        public void EnableCarSpawn()
        {
            IsCarSpawnEnabled = true;
        }

        public void DisableCarSpawn()
        {
            IsCarSpawnEnabled = false;
        }

        public double GetMoney()
        {
            return _model.money;
        }

        /// <summary>
        /// Returns the built-shop counter that LevelUpGenerator increments whenever a shop reaches
        /// level 1.
        /// </summary>
        public int GetAvaiableZones()
        {
            return _model.shopsBuilded;
        }

        /// <summary>
        /// Highest valid evolution index. For example, with 5 evolution entries it is 4.
        /// </summary>
        public int MaxEvolutionLevel
        {
            get { return _marketStaticModel.EvolutionCounts - 1; }
        }

        /// <summary>
        /// True only when the next evolution index is within the table and the current money covers
        /// that entry's price. For example, with 5 entries and evolution 4, next is 5, which
        /// exceeds 4, so the result is false.
        /// </summary>
        public bool CanEvolveMarket
        {
            get
            {
                int nextEvolution = GetModel().evolution + 1;
                if (nextEvolution > MaxEvolutionLevel)
                {
                    return false;
                }
                else
                {
                    if (nextEvolution >= (_marketStaticModel.EvolutionCounts))
                    {
                        return false;
                    }
                    else
                    {
                        double price = _marketStaticModel.GetMarketEvolutionFor(nextEvolution).price;

                        if (GetModel().money < price)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The level is clamped to [0, MaxEvolutionLevel], so -1 reads entry 0 and any level past
        /// the end reads the last entry instead of failing.
        /// </summary>
        public double GetEvolutionMultiplier(int evolutionLevel)
        {
            int clamped = Mathf.Clamp(evolutionLevel, 0, MaxEvolutionLevel);
            return _marketStaticModel.GetMarketEvolutionFor(clamped).multiplier;
        }

        /// <summary>
        /// Uses the same clamping as GetEvolutionMultiplier, but returns the entry's price.
        /// </summary>
        public double GetEvolutionCost(int evolutionLevel)
        {
            int clamped = Mathf.Clamp(evolutionLevel, 0, MaxEvolutionLevel);
            return _marketStaticModel.GetMarketEvolutionFor(clamped).price;
        }

        public MarketModel GetModel()
        {
            return _model;
        }

        /// <summary>
        /// Returns null for an unknown zone id instead of throwing. FindModel behaves the same way.
        /// </summary>
        public GeneratorModel GetGeneratorModel(string zone)
        {
            GeneratorModel m = null;
            _model.zones.TryGetValue(zone, out m);
            return m;
        }

        public GeneratorModel FindModel(string id)
        {
            GeneratorModel ret;
            _model.zones.TryGetValue(id, out ret);
            return ret;
        }

        /// <summary>
        /// Returns null when no controller has been created for the id yet, meaning
        /// RefreshGeneratorControllers has not covered it.
        /// </summary>
        public GeneratorControllerBase FindController(string id)
        {
            GeneratorControllerBase ret;
            _model.generatorControllers.TryGetValue(id, out ret);
            return ret;
        }

        /// <summary>
        /// Null when the controller is missing. Otherwise it returns the controller's own view.
        /// </summary>
        public GeneratorViewBase FindView(string id)
        {
            GeneratorControllerBase gc = FindController(id);

            if (gc == null)
                return null;

            return gc.View;
        }

        /// <summary>
        /// An unknown id counts as not built.
        /// </summary>
        public bool IsShopBuilt(string shopId)
        {
            GeneratorModel m = GetGeneratorModel(shopId);
            if (m == null)
            {
                return false;
            }
            return m.IsBuilt;
        }

        /// <summary>
        /// A shop is unlocked when the model finds no previous selling point for it, or when that
        /// previous one is built. This is the gate CanBuildNewShop applies before checking cost.
        /// </summary>
        public bool IsShopUnlocked(string shopId)
        {
            GeneratorModel sh = GetGeneratorModel(shopId);
            GeneratorModel prevSh = _model.FindPreviousBuiltSellingPoint(sh);
            if (prevSh == null)
            {
                return true;
            }
            else
            {
                return prevSh.IsBuilt;
            }
        }

        public GeneratorModel GetParkingModel()
        {
            return _model.parkingModel;
        }

        /// <summary>
        /// Spends the price for the zone's current level and raises the level by one, then does the
        /// bookkeeping. A shop going from 0 to 1 counts as a build. After that it refreshes visuals
        /// and pathfinding, sends the matching upgrade event, and reports a product change. Unknown
        /// zone ids throw from the indexers. It returns false and changes nothing when the money is
        /// short.
        /// </summary>
        public bool LevelUpGenerator(string zone)
        {
            GeneratorModel model = _model.zones[zone];
            GeneratorControllerBase controller = _model.generatorControllers[zone];

            int currentLevel = model.level;

            // The price is looked up by the current level, so going from level 3 to 4 costs
            // GetLevelUpPriceForLevel(3).
            double nextLevelPrice = model.GetLevelUpPriceForLevel(currentLevel);
            if (_model.money >= nextLevelPrice)
            {
                _model.money -= nextLevelPrice;
                model.level = currentLevel + 1;

                // Level 1 on a shop means it was just built. The counter, event, build statistic,
                // immediate save and achievement all happen only on this transition.
                if (_model.zones[zone].isShop && model.level == 1)
                {
                    _model.shopsBuilded++;
                    MessageBus.Notify(new ShopBuildEvent(controller as GeneratorController));
                    AddToStatistic(QuestConstants.GetBuildStatistic(zone), 1);
                    _saveSystem.Save();

                    // The achievement key uses the two-digit build count. For example, the third
                    // shop built unlocks BUILD_03.
                    _achievementSystem.Unlock("BUILD_" + _model.shopsBuilded.ToString("00"));
                }
                else
                {
                    if (_model.zones[zone].isShop)
                    {
                        // Later levels only overwrite the reach-level statistic with the new
                        // level.
                        SetStatistic(QuestConstants.GetReachLevelStatistic(zone), model.level);
                    }
                }

                // Both refreshes are stored in locals before the OR, so each always runs.
                // Pathfinding is rebuilt if either reports a visual change.
                bool subVisualNeeds = controller.BuildOrLevelUp();
                bool marketVisualNeeds = RefreshMarketVisuals();

                if (subVisualNeeds || marketVisualNeeds)
                {
                    OnAnyMarketVisualChanged();
                }

                // Parking, checkouts and other generators each get their own event, all carrying
                // the controller or the new level.
                if (zone == "PARKING")
                {
                    MessageBus.Notify(new ParkingMarketingUpgradedEvent(currentLevel + 1));
                }
                else
                {
                    if (model.isCheckout)
                    {
                        MessageBus.Notify(new HireEmployeeEvent(controller as GeneratorController));
                    }
                    else
                    {
                        MessageBus.Notify(new ProductUpgradedEvent(controller, currentLevel + 1));
                    }
                }

                // shop product change (eg: evolutions)
                int requestedLevel = currentLevel + 1;
                // FindIndexForLevel maps a level to a product index. If level 4 and level 5 map to
                // different indices, the shop now shows a new product and listeners receive that
                // index.
                int previousLevel = currentLevel;
                if (previousLevel >= 0)
                {
                    int requestedIndex = model.FindIndexForLevel(requestedLevel);
                    int previousIndex = model.FindIndexForLevel(previousLevel);

                    bool itemChanged = previousIndex != requestedIndex;
                    if (itemChanged)
                    {
                        MessageBus.Notify(new ShopProductChangedEvent(model, requestedIndex));
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hires one more employee if affordable and silently does nothing otherwise. The
        /// controller is refreshed and then re-initialised with the same model so that it picks up
        /// the new employee count.
        /// </summary>
        public void BuyEmployeeToGenerator(string zone)
        {
            GeneratorModel g = _model.zones[zone];
            double cost = g.GetCostNextEmployee();
            if (_model.money < cost)
            {
                return;
            }

            _model.money -= cost;
            g.employeesBought++;
            _model.generatorControllers[zone].RefreshVisuals();
            _model.generatorControllers[zone].Init(g);

            if (zone == "PARKING")
            {
                // For parking, hiring raises capacity, and the statistic is set to the total
                // employee count rather than incremented.
                MessageBus.Notify(new ParkingUpgradedEvent());

                SetStatistic("REACHPARKING_LEVEL", g.TotalEmployees);
            }
            else
            {
                // Returns the same controller as the indexer above. The cast yields null for
                // controllers that are not GeneratorController.
                GeneratorControllerBase gc = FindController(zone);
                MessageBus.Notify(new HireEmployeeEvent(gc as GeneratorController));
            }
        }

        /// <summary>
        /// Raises research by one level. The money check runs before the maximum-level check, but
        /// nothing is spent unless both pass. No event or statistic is sent.
        /// </summary>
        public bool LevelUpResearch(string zone)
        {
            GeneratorModel g = _model.zones[zone];
            double price = g.NextLevelResearchCost;
            if (_model.money < price)
            {
                return false;
            }
            if (g.researchLevel >= g.MaxResearchLevel)
            {
                return false;
            }
            g.researchLevel++;
            _model.money -= price;
            return true;
        }

        /// <summary>
        /// Peeks at the front of the checkout queue without removing it and returns -1 when the
        /// queue is empty. Callers must check for -1 before using the id.
        /// </summary>
        public int GetNextCheckoutInQueue()
        {
            if (_model.queueCheckout.Count == 0)
            {
                return -1;
            }
            return _model.queueCheckout[0];
        }

        /// <summary>
        /// Removes the front entry. On an empty queue, List.RemoveAt throws
        /// ArgumentOutOfRangeException, so call this only after GetNextCheckoutInQueue returned an
        /// id.
        /// </summary>
        public void RemoveFirstCheckoutQueue()
        {
            _model.queueCheckout.RemoveAt(0);
        }

        /// <summary>
        /// Scans the waiting queue in arrival order and takes the first person who has not yet
        /// visited zoneId, removing only that entry. For example, with queue [7, 9] where 7 already
        /// visited the zone, it returns 9 and leaves [7]. Ids without a live controller are skipped
        /// and stay queued. Returns null when no one qualifies.
        /// </summary>
        public PeopleController GetCustomer(int zoneId)
        {
            for (int i = 0; i < _model.queueNextZone.Count; i++)
            {
                PeopleController peopleInWaiting = PeopleSystem.GetControllerFor(_model.queueNextZone[i]);
                if (peopleInWaiting != null && !peopleInWaiting.HasVisited(zoneId))
                {
                    // Removing inside the loop is safe here only because the method returns
                    // immediately afterwards.
                    _model.queueNextZone.RemoveAt(i);
                    return peopleInWaiting;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps one controller per zone. New zones get a pooled object built from the model's
        /// controller prefab reference and are registered with the checkout system if they are
        /// checkouts. Existing controllers are simply re-initialised with their model.
        /// </summary>
        public void RefreshGeneratorControllers()
        {
            foreach (var kvp in _model.zones)
            {
                // Copies the dictionary key into the model's id so that later lookups by gm.id,
                // such as in RefreshZoneVisuals and MakeCheckoutsStatic, match the key.
                kvp.Value.id = kvp.Key;
                if (!_model.generatorControllers.ContainsKey(kvp.Key))
                {
                    var controller = _gameplayPool.getObject(kvp.Value.controller).GetComponent<GeneratorControllerBase>();
                    controller.Init(kvp.Value);
                    _model.generatorControllers.Add(kvp.Key, controller);
                    if (kvp.Value.isCheckout)
                    {
                        // Checkout registration happens only on creation, so re-running this
                        // method does not register a checkout twice.
                        _checkoutSystem.AddCheckout(controller);
                    }
                }
                else
                {
                    _model.generatorControllers[kvp.Key].Init(kvp.Value);
                }
            }
        }

        /// <summary>
        /// Advances every generator controller by deltaTime, accumulates elapsed time, and then
        /// updates the manager notification from CanBuildNewShop.
        /// </summary>
        public void Tick(float deltaTime)
        {
            foreach (var pair in _model.generatorControllers)
            {
                pair.Value.Tick(deltaTime);
            }
            _model.elapsedTime += deltaTime;

            if (CanBuildNewShop)
            {
                ShowManagerNotification();
            }
            else
            {
                HideManagerNotification();
            }
        }

        public void RemoveFromWaitingZone(int peopleId)
        {
            _model.queueNextZone.Remove(peopleId);
        }

        /// <summary>
        /// Reads the person's accumulated value from PeopleSystem, credits it, and shows the popup
        /// at that person's position. The amount credited is whatever was added to the person
        /// before this call.
        /// </summary>
        public void AddMoney(int peopleId)
        {
            double val = PeopleSystem.GetValueFor(peopleId);
            AddMoneyAmount(val);
            Vector3 feedbackPos = PeopleSystem.GetWorldPosition(peopleId);
            VisualFeedback.ShowMoneyFeedback(val, feedbackPos);
        }

        /// <summary>
        /// Credits the market balance. It adds the same amount to the cumulative REACH_MONEY
        /// statistic and sends both the amount and the new balance to listeners.
        /// </summary>
        public void AddMoneyAmount(double money)
        {
            _model.money += money;

            AddToStatistic("REACH_MONEY", money);

            MessageBus.Notify(new MoneyAddedEvent(money, _model.money));
        }

        /// <summary>
        /// Changes the player-wide gems resource on UserModel, not the market's money. It expects a
        /// gems entry in the resources dictionary.
        /// </summary>
        public void AddGems(int amount)
        {
            UserModel.resources["gems"].Value += amount;
        }

        public void SpendGems(int amount)
        {
            UserModel.resources["gems"].Value -= amount;
        }

        public void RemovePeople(int peopleId)
        {
            _model.people.Remove(peopleId);
        }

        public void AddToWaitingZoneQueue(int id)
        {
            _model.queueNextZone.Add(id);
        }

        public void AddToCheckoutQueue(int id)
        {
            _model.queueCheckout.Add(id);
        }

        #region MARKET FLOW
        /// <summary>
        /// Undoes the parking count that EnterToParking added, then moves the person into the
        /// waiting zone.
        /// </summary>
        public void EnterMarket(int id)
        {
            _model.InParkingCounter--;
            EnterWaitZone(id);
        }

        /// <summary>
        /// Called after payment. Resetting the value last keeps the amount credited in
        /// PeopleDispatched intact.
        /// </summary>
        private void LeaveTable(int id)
        {
            PeopleSystem.MakeLeaveTable(id);
            PeopleSystem.ResetValueFor(id);
        }
        #endregion

        public void EnterWaitZone(int id)
        {
            PeopleSystem.SetInWaitingZone(id);
        }

        /// <summary>
        /// Registers the person in the model and counts them as parked. Dictionary.Add throws
        /// ArgumentException if the id is already present.
        /// </summary>
        public void EnterToParking(int newId, PeopleController peopleController, PeopleModel peopleModel)
        {
            _model.people.Add(newId, peopleModel);
            _model.InParkingCounter++;

            peopleController.EnterParking();
        }

        /// <summary>
        /// VIP people are registered under their own model id but are not counted in
        /// InParkingCounter.
        /// </summary>
        public void EnterVIPZone(PeopleVIPController controller)
        {
            _model.people.Add(controller.GetModel().id, controller.GetModel());
            controller.EnterParking();
        }

        /// <summary>
        /// Runs the view's decoration refresh as a coroutine on this component, so it needs an
        /// active GameObject. onCompleted is handed to the view.
        /// </summary>
        public void RefreshDecorations(System.Action onCompleted)
        {
            StartCoroutine(_view.RefreshDecorations(onCompleted));
        }

        /// <summary>
        /// Makes the checkout container movable and repositions every built zone from the view's
        /// anchors. It then shows or hides the office manager. The returned flag reflects only the
        /// view's own refresh.
        /// </summary>
        public bool RefreshMarketVisuals()
        {
            bool marketVisualNeeds = _view.RefreshVisuals();

            MakeCheckoutsMovables();
            foreach (var generatorModel in _model.zones)
            {
                RefreshZoneVisuals(generatorModel.Key);
            }

            if (HasGeneralManager)
            {
                _view.ShowManagerInOffice();
            }
            else
            {
                _view.HideManagerInOffice();
            }

            return marketVisualNeeds;
        }

        /// <summary>
        /// Reparents each checkout view under the checkout container and then marks the container
        /// static.
        /// </summary>
        private void MakeCheckoutsStatic()
        {
            foreach (var zoneModel in _model.zones.Values)
            {
                if (zoneModel != null && zoneModel.isCheckout)
                {
                    // set checkout as child of market
                    var view = FindView(zoneModel.id);
                    if (view != null)
                    {
                        view.transform.SetParent(_view.CheckoutsContainer.transform);
                    }
                }
            }

            _view.CheckoutsContainer.MakeStatic();
        }

        private void MakeCheckoutsMovables()
        {
            _view.CheckoutsContainer.MakeMovable();
        }

        /// <summary>
        /// Moves a built zone's controller to its anchor transform in the view. Level 0 zones are
        /// skipped. A missing anchor is logged as an error rather than thrown.
        /// </summary>
        public void RefreshZoneVisuals(string zoneId)
        {
            GeneratorModel gm = _model.zones[zoneId];
            if (gm.level > 0)
            {
                Transform t = _view.GetTransformFor(gm.id);
                if (t != null)
                {
                    _model.generatorControllers[gm.id].SetPosition(t);
                }
                else
                {
                    Debug.LogError("No pos for " + gm.id);
                }
            }
        }

        /// <summary>
        /// A layout change invalidates walkable areas, so pathfinding is recomputed whenever a
        /// build or level-up reports changed visuals.
        /// </summary>
        private void OnAnyMarketVisualChanged()
        {
            Debug.Log("Some visual of the market has changed. Updating pathfinding.");
            _pathFindingSystem.Manage();
        }

        public bool RefreshGeneratorVisuals(GeneratorController generator)
        {
            return generator.RefreshVisuals();
        }

        public Transform GetExitTransform()
        {
            return _view.GetExitTransform();
        }

        public Vector3 GetRandomWaitingPosition()
        {
            return _view.GetRandomWaitingPosition();
        }

        public Vector3 GetRandomCheckoutWaitingPosition()
        {
            return _view.GetRandomCheckoutWaitingPosition();
        }

        public Transform[] GetVIPGemsPathPoints()
        {
            return _view.GetVIPGemsPathPoints();
        }

        public Transform[] GetVIPMoneyPathPoints()
        {
            return _view.GetVIPMoneyPathPoints();
        }

        #region OFFLINE
        /// <summary>
        /// Linear estimate. For example, 2.5 per second over 60 seconds gives 150.
        /// </summary>
        public double CalculateEarnedMoneyByDuration(int seconds)
        {
            return _model.TotalProductionPerSecond * seconds;
        }

        /// <summary>
        /// Returns the money earned between two timestamps, starting from the model's pending
        /// money, and also seats customers for the return. The span is split into a manager window
        /// (GeneralManagerTime long) and the time after it, and each part is split again by how
        /// much video power-up remained. For example, with a window of 7200, an offline span of
        /// 10000 and 8000 video left, the result is 7200 with video under the manager, then 800
        /// with video and 2000 without after it.
        /// </summary>
        public double SimulateMarketProduction(int startTimestamp, int endTimestamp)
        {
            // Empty or reversed spans earn nothing, and no simulation side effects happen.
            if (startTimestamp >= endTimestamp) return 0;

            //calculate the offline timespan
            int completePowerUpDuration = GeneralManagerTime;
            int offlineTime = endTimestamp - startTimestamp;
            // Video time still remaining at the start of the span, clamped at 0 if it had already
            // ended.
            int timeSinceVideoTimestamp = Mathf.Max(0, _model.finishVideoPowerUpTimestamp - startTimestamp);
            // True when the offline span outlasts the manager window. Only then is the
            // after-window part earned, and parking is populated only when it is false.
            bool willVideoExpire = offlineTime > completePowerUpDuration;
            int timeWithPowerUp = Mathf.Min(offlineTime, completePowerUpDuration);
            int timeWithoutPowerUp = offlineTime - timeWithPowerUp;
            //calculate the amount of time the player still has the video power up
            int timeWithVideo = 0; // time with the video PWR active
            int timeWithoutVideo = 0; // time with the video PWR active after the General Manager expired

            double moneyEarned = _model.moneyPending;

            // General Manager do not make people play the game, only makes easy production of money.
            // this calculation help us to simulate how much time customers will spend with the Manager up.
            double clientPerMinute = _checkoutSystem.GetCheckoutsClientPerMin();
            double productionPerMinute = parkingController.GetProduction();

            // since we can generate money between the  gap of client, its never a perfect match of clients.
            // we need countOnlyClientPossible (how much money does the player is producing, divided by the max proudction pr)
            // to calculate how many cars will be in the market every X moment.
            double CarsInTheMarketRatio = System.Math.Min(productionPerMinute / clientPerMinute, 1);
            float maxSlotsCount = parkingController.TotalSlotsCount;
            // For example, a ratio of 0.5 with 10 slots gives 5 places to fill.
            int remainingPlacesInTheParking = (int)System.Math.Floor((CarsInTheMarketRatio * maxSlotsCount));

            // clients served while the general manager is up
            int clientsPerPowerupTime = (int)System.Math.Floor((System.Math.Min(clientPerMinute, productionPerMinute) / 60) *
                                                               timeWithPowerUp);

            _model.customersServed += clientsPerPowerupTime;

            //use dictionary instead of array cause this way we have the zone in the key
            var timeWithPowerUpEffectiveClientLeft = new Dictionary<string, int>();
            var timeWithoutPowerUpEffectiveClientLeft = new Dictionary<string, int>();
            foreach (var zoneModel in _model.zones)
            {
                // Each built shop may earn at most clientsPerPowerupTime customers in the manager
                // window and at most 1 after it. A dictionary is shared across the calls for one
                // window, so customers earned in the video part reduce what remains for the
                // no-video part.
                timeWithPowerUpEffectiveClientLeft[zoneModel.Key] = clientsPerPowerupTime;
                timeWithoutPowerUpEffectiveClientLeft[zoneModel.Key] = 1;
            }

            //calculate how much time spent with the video up
            if (timeSinceVideoTimestamp >= timeWithPowerUp)
            {
                // the video is still active. All the period is withVideo
                timeWithVideo = timeWithPowerUp;
                timeWithPowerUp = 0;
            }
            else
            {
                // the video expired
                timeWithVideo = timeSinceVideoTimestamp;
                timeWithPowerUp -= timeWithVideo;
            }

            // calculate how much time spent with video, but without generalManager
            if (timeSinceVideoTimestamp >= offlineTime)
            {
                // the video is still active for the whole offline period
                timeWithoutVideo = offlineTime - timeWithVideo;
                timeWithoutPowerUp = 0;
            }
            else
            {
                if (timeSinceVideoTimestamp > completePowerUpDuration)
                {
                    // the video expired, but after the general manager expired.
                    timeWithoutVideo = timeSinceVideoTimestamp - timeWithVideo;
                    timeWithoutPowerUp -= timeWithoutVideo;
                }
            }

            #region CALCULATE MONEY
            // When a part has zero length, only the other part is computed. Each
            // CalculateProduction call also advances the employees' production timers.
            if (willVideoExpire)
            {
                if (timeWithPowerUp == 0)
                {
                    moneyEarned += CalculateProduction(timeWithVideo, timeWithPowerUpEffectiveClientLeft, true);
                }
                else
                {
                    if (timeWithVideo == 0)
                    {
                        moneyEarned += CalculateProduction(timeWithPowerUp, timeWithPowerUpEffectiveClientLeft, false);
                    }
                    else
                    {
                        moneyEarned += CalculateProduction(timeWithVideo, timeWithPowerUpEffectiveClientLeft, true);
                        moneyEarned += CalculateProduction(timeWithPowerUp, timeWithPowerUpEffectiveClientLeft, false);
                    }
                }

                if (timeWithoutPowerUp == 0)
                {
                    moneyEarned += CalculateProduction(timeWithoutVideo, timeWithoutPowerUpEffectiveClientLeft, true);
                }
                else
                {
                    if (timeWithoutVideo == 0)
                    {
                        moneyEarned += CalculateProduction(timeWithoutPowerUp, timeWithoutPowerUpEffectiveClientLeft, false);
                    }
                    else
                    {
                        moneyEarned += CalculateProduction(timeWithoutVideo, timeWithoutPowerUpEffectiveClientLeft, true);
                        moneyEarned += CalculateProduction(timeWithoutPowerUp, timeWithoutPowerUpEffectiveClientLeft, false);
                    }
                }

            }
            else
            {
                if (timeWithPowerUp == 0)
                {
                    moneyEarned += CalculateProduction(timeWithVideo, timeWithPowerUpEffectiveClientLeft, true);
                }
                else
                {
                    if (timeWithVideo == 0)
                    {
                        moneyEarned += CalculateProduction(timeWithPowerUp, timeWithPowerUpEffectiveClientLeft, false);
                    }
                    else
                    {
                        moneyEarned += CalculateProduction(timeWithVideo, timeWithPowerUpEffectiveClientLeft, true);
                        moneyEarned += CalculateProduction(timeWithPowerUp, timeWithPowerUpEffectiveClientLeft, false);
                    }
                }
            }
            #endregion

            // posicionar pessoas no market
            remainingPlacesInTheParking += (int) System.Math.Round(productionPerMinute);
            PopulateMarket(remainingPlacesInTheParking, ref moneyEarned, !willVideoExpire);

            return moneyEarned;
        }

        /// <summary>
        /// Counts how many customers each built shop's employees would finish in timeToProduce,
        /// caps that count by the shop's remaining allowance, and values each customer with or
        /// without the video bonus. It mutates each employee's timeToEndProduction, so successive
        /// calls continue from where the previous one stopped.
        /// </summary>
        private double CalculateProduction(float timeToProduce, Dictionary<string, int> effectiveClientLeft, bool videoActive)
        {
            double moneyEarned = 0;
            foreach (var zone in _model.zones)
            {
                GeneratorModel model = zone.Value;
                int clientsToEarn = 0; // this is for only the local zone (shop)

                if (model.isShop && model.IsBuilt)
                {
                    for (int j = 0; j < model.TotalEmployees; j++)
                    {
                        EmployeeModel employeeModel = model.shopEmployees[j];
                        float currentUnitTime = employeeModel.timeToEndProduction;
                        float timeUntilRemainerNow = timeToProduce - currentUnitTime;
                        float totalProductionTime = (float)model.TimeToProduce;
                        // For example, with time 100, 10 left on the current unit and a period of
                        // 30, floor(90 / 30) = 3 customers, and the remainder 90 % 30 = 0 becomes
                        // the new timer. With time 5 and 10 left, the result is negative, so the
                        // timer simply drops to 5.
                        int clientsToProduce = Mathf.FloorToInt(timeUntilRemainerNow / totalProductionTime);
                        if (clientsToProduce <= 0)
                        {
                            employeeModel.timeToEndProduction -= timeToProduce;
                        }
                        else
                        {
                            employeeModel.timeToEndProduction = (timeToProduce - currentUnitTime) % totalProductionTime;
                            clientsToEarn += clientsToProduce;
                        }
                    }

                    // Consumes the shop's allowance in place. For example, 5 earned against an
                    // allowance of 3 pays for 3 and leaves 0 for later calls on the same
                    // dictionary.
                    int effectiveClientAmount = System.Math.Min(clientsToEarn, effectiveClientLeft[zone.Key]);
                    effectiveClientLeft[zone.Key] -= effectiveClientAmount;

                    double oneClientValue = 0;

                    if (videoActive)
                    {
                        oneClientValue = model.GetCurrentProductionWithVideo();
                    }
                    else
                    {
                        oneClientValue = model.GetCurrentProductionWithNoVideo();
                    }
                    double totalOfflineEarn = effectiveClientAmount * oneClientValue;

                    moneyEarned += totalOfflineEarn;
                }
            }
            return moneyEarned;
        }

        /// <summary>
        /// First seats a freshly parked customer at each built shop employee whose production timer
        /// is still running, one per employee while the budget and parking slots last. Then, if
        /// allowed, it fills the remaining budget with parked cars whose people either join a
        /// checkout queue or go to the waiting zone. The casts require shop controllers to be
        /// GeneratorController and checkout controllers to be CheckoutController.
        /// </summary>
        private void PopulateMarket(int clientsToPlace, ref double moneyEarned, bool populateParking = true)
        {
            foreach (var zone in _model.zones)
            {
                GeneratorModel model = zone.Value;
                if (model.isShop && model.IsBuilt)
                {
                    for (int j = 0; j < model.TotalEmployees; j++)
                    {
                        EmployeeModel employeeModel = model.shopEmployees[j];
                        if (employeeModel.timeToEndProduction > 0 && clientsToPlace > 0 && parkingController.HasAvailableSlot)
                        {
                            if (IsCarSpawnEnabled)
                            {
                                // Only the first person of the random car is used for the shop
                                // seat.
                                PeopleController pc = CreateNewCarWithRandomPeopleParked()[0];
                                GeneratorController gc = (GeneratorController) _model.generatorControllers[zone.Key];

                                Table freeTable = gc.FindAvailableTable();
                                if (freeTable != null)
                                {
                                    pc.SitOnTableInstantly(freeTable);
                                    gc.SetPeopleOnEmployee(employeeModel, pc);
                                }
                                // The budget is spent even when the shop has no free table, in
                                // which case the person stays parked without being seated.
                                clientsToPlace--;
                            }

                        }
                    }
                }
            }


            //coleta os dados necessarios para passar 
            //os clientes restantes para a fila do checkout
            List<CheckoutController> openCheckouts = new List<CheckoutController>();
            foreach (var zone in _model.zones)
            {
                GeneratorModel model = zone.Value;

                if (model.isCheckout && model.IsBuilt)
                {
                    CheckoutController cs = (CheckoutController) _model.generatorControllers[zone.Key];
                    openCheckouts.Add(cs);
                }
            }

            if (populateParking)
            {
                // Stops early once parking is full. Each iteration spawns one random car.
                for (int i = 0; i < clientsToPlace; i++)
                {
                    if (!parkingController.HasAvailableSlot)
                    {
                        break;
                    }

                    if (IsCarSpawnEnabled)
                    {
                        var pcs = CreateNewCarWithRandomPeopleParked();
                        foreach (var pc in pcs)
                        {
                            
                            // Random.Range with integers excludes the upper bound, so 40 of the
                            // 100 values (0 to 39) send the person toward a checkout. The checkout
                            // is picked round-robin by the loop index, for example i = 5 with 2
                            // checkouts uses index 1.
                            if (Random.Range(0, 100) < 40 && openCheckouts.Count > 0)
                            {
                                int checkout = (i) % openCheckouts.Count;
                                if (openCheckouts[checkout].CanPlaceNew())
                                {
                                    openCheckouts[checkout].SetPeopleOnQueue(pc);
                                }
                                else
                                {
                                    // If the chosen checkout is full, or the roll fails, the
                                    // person enters the market normally, which also decrements the
                                    // parking counter, and is placed directly in the waiting zone.
                                    EnterToMarket(pc.GetId());
                                    pc.TeleportToWaitZone();
                                }
                            }
                            else
                            {
                                EnterToMarket(pc.GetId());
                                pc.TeleportToWaitZone();
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region EVENTS
        /// <summary>
        /// Counts one served customer and sends the person toward the exit.
        /// </summary>
        public void Checkout(int peopleId)
        {
            _model.customersServed++;
            PeopleSystem.GoToExit(peopleId);
        }

        public void ExitMarket(int peopleId)
        {
            PeopleSystem.ExitMarket(peopleId);
        }

        /// <summary>
        /// Same effect as EnterMarket: it decrements the parking counter and moves the person into
        /// the waiting zone.
        /// </summary>
        public void EnterToMarket(int id)
        {
            EnterMarket(id);
        }

        /// <summary>
        /// Creates a normal car, puts one client built from peopleInside into it, and starts the
        /// parking behaviour.
        /// </summary>
        public CarController CreateNormalCarWithPeople(int peopleInside)
        {
            CarController cc = _carSystem.CreateNormalCar();
            PeopleController pc = PeopleSystem.CreateNormalClient(peopleInside);
            cc.AddPeople(pc);
            cc.StartParking();

            return cc;
        }
        
        public CarController CreateRandomCar()
        {
            CarController cc = _carSystem.CreateNormalCar();
            PeopleController pc = PeopleSystem.CreateNormalRandomClient();
            cc.AddPeople(pc);
            cc.StartParking();

            return cc;
        }

        /// <summary>
        /// Adds peopleAmount VIP clients to a VIP car before parking starts. With 0 people, the car
        /// parks empty.
        /// </summary>
        public CarVIPController CreateVIPCarWithPeople(int peopleAmount = 1)
        {
            CarVIPController cc = _carSystem.CreateVipCar();
            for (int i = 0; i < peopleAmount; i++)
            {
                PeopleController pc = PeopleSystem.CreateVIPClient();
                cc.AddPeople(pc);
            }
            cc.StartParking();
            return cc;
        }

        /// <summary>
        /// Creates the car and then forces it into its parked state immediately, skipping the
        /// drive-in. It returns the car model's list of people inside.
        /// </summary>
        public List<PeopleController> CreateNewCarWithPeopleParked(int peopleAmount)
        {
            var carController = CreateNormalCarWithPeople(peopleAmount);
            carController.ForceParked();
            return carController.Model.peopleInside;
        }

        public List<PeopleController> CreateNewCarWithRandomPeopleParked()
        {
            var carController = CreateRandomCar();
            carController.ForceParked();
            return carController.Model.peopleInside;
        }

        /// <summary>
        /// The order matters. The value is added before AddMoney reads it, and LeaveTable resets it
        /// only after payment, so the credited amount includes v.
        /// </summary>
        public void PeopleDispatched(int id, double v)
        {
            PeopleSystem.AddValueTo(id, v);
            AddMoney(id);
            PeopleSystem.PayInCheckout(id);
            LeaveTable(id);
        }

        public void ForceExitWaitingZone(int id)
        {
            PeopleSystem.ForceExitWaiting(id);
        }

        /// <summary>
        /// Advances the evolution index, flags the model as ready to evolve, unlocks the matching
        /// achievement (evolution 3 gives EXPANSION_03) and notifies listeners. The evolution
        /// multiplier is not recomputed here; Init recomputes it.
        /// </summary>
        public void BuyEvolution()
        {
            _model.evolution++;
            _model.readyToEvolve = true;

            _achievementSystem.Unlock("EXPANSION_" + _model.evolution.ToString("00"));

            MessageBus.Notify(new MarketEvolvedEvent(_model.evolution));
        }
        #endregion

        /// <summary>
        /// Resets each controller and returns its object to the gameplay pool. The dictionary is
        /// replaced only after the loop, because modifying it during enumeration would throw.
        /// </summary>
        public void DeleteAllGenerators()
        {
            foreach (var g in _model.generatorControllers.Values)
            {
                g.Reset();
                _gameplayPool.unloadObject(g.gameObject);
            }
            _model.generatorControllers = new Dictionary<string, GeneratorControllerBase>();
        }

        /// <summary>
        /// Integer Random.Range excludes its maximum, so values 0 to 5 (6 of 100) pick
        /// happy_client_, and the suffix is 1 to 4. For example, the result could be
        /// cash_register_3.
        /// </summary>
        void PlayRandomCheckout()
        {
            string checkoutString = Random.Range(0, 100) <= 5 ? "happy_client_" : "cash_register_";
            int randInt = Random.Range(1, 5);
            _audioSystem.Play(checkoutString + randInt);
        }

        /// <summary>
        /// Accumulates into a statistic, creating it on first use, then refreshes quest progress.
        /// SetStatistic overwrites instead of adding.
        /// </summary>
        public void AddToStatistic(string statName, double newValue)
        {
            if (!_model.statistics.ContainsKey(statName))
            {
                _model.statistics.Add(statName, newValue);
            }
            else
            {
                _model.statistics[statName] += newValue;
            }
            _questController.UpdateQuestProgress();
        }

        public void SetStatistic(string statName, double absoluteValue)
        {
            if (!_model.statistics.ContainsKey(statName))
            {
                _model.statistics.Add(statName, absoluteValue);
            }
            else
            {
                _model.statistics[statName] = absoluteValue;
            }
            _questController.UpdateQuestProgress();
        }

        /// <summary>
        /// Returns defaultValue for statistics never written.
        /// </summary>
        public double GetStatistic(string statName, double defaultValue)
        {
            if (_model.statistics.ContainsKey(statName))
            {
                return _model.statistics[statName];
            }
            return defaultValue;
        }

        public void ShowManagerNotification()
        {
            // Unity's overloaded null check also treats a destroyed view as null, so the call is
            // skipped during teardown.
            if (_view == null)
                return;

            _view.ShowManagerNotification();
        }

        public void HideManagerNotification()
        {
            if (_view == null)
                return;

            _view.HideManagerNotification();
        }
    }
}
