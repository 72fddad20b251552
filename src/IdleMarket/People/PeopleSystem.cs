/*
 * Owns every active customer group, keyed by integer id, and routes market events to their
 * PeopleController instances. Init rebuilds controllers from the people list stored in
 * MarketSystem, and the Create methods add new ones with ids from IdCounter. Deletion has two
 * steps: DeletePeople puts the controller into its none state and queues the id, and
 * ProcessDeletedPeople later removes it from MarketSystem, disposes the controller and returns its
 * view to the "gameplay" pool. Tick forwards the frame delta to every active controller.
 */
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.VIP;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.People
{
    public class PeopleSystem
    {
        [Inject(Id = "gameplay")]
        private GameObjectPool _gameplayPool;

        [Inject]
        private MarketSystem _marketSystem;

        [Inject]
        protected VIPSystem VIPSystem { get; private set; }

        [Inject]
        private PremiumResearchRuntimeModel _researchModel;

        /// <summary>
        /// The cap counts active groups together with queued deletions, so queued ids keep
        /// occupying slots until ProcessDeletedPeople runs.
        /// </summary>
        public readonly int MAX_SIMULATENOUS_PEOPLE = 400;

        private Dictionary<int, PeopleController> _activePeople;
        private List<int> _peopleToDelete;

        //Public properites
        public bool HasReachedMaxPeople
        {
            get
            {
                return (_activePeople.Count + _peopleToDelete.Count) >= MAX_SIMULATENOUS_PEOPLE;
            }
        }
        /// <summary>
        /// The next id to hand out. Init raises it past every restored id; stored ids 0, 3 and 7
        /// leave it at 8, so new ids never collide with loaded ones.
        /// </summary>
        protected int IdCounter { get; private set; }
        
        public int PeoplePurchasingCount
        {
            get
            {
                int purchasingCount = 0;
                foreach(PeopleController controller in _activePeople.Values)
                {
                    if(controller.IsPurchasingInMarket)
                        purchasingCount = purchasingCount + 1;
                }

                return purchasingCount;
            }
        }

        public void Init()
        {
            IdCounter = 0;

            _activePeople = new Dictionary<int, PeopleController>();
            _peopleToDelete = new List<int>();

            var peoples = _marketSystem.GetPeopleList();
            foreach (var people in peoples)
            {
                var clientController = new PeopleController(_marketSystem, people, GenerateNewPeopleView(), this, VIPSystem);
                clientController.Initialize();

                _activePeople.Add(people.id, clientController);
                IdCounter = Mathf.Max(IdCounter, people.id + 1);
            }
        }

        /// <summary>
        /// Returns null for unknown ids instead of throwing. GoToWaitingZone turns that into an
        /// early return, and GetVisitedZonesCount turns it into -1.
        /// </summary>
        public PeopleController GetControllerFor(int v)
        {
            if (!_activePeople.ContainsKey(v))
                return null;
            else
                return _activePeople[v];
        }

        /// <summary>
        /// When the cap is reached, this logs a warning and returns null, so callers must handle a
        /// null result. Otherwise it builds a model with the next id and the group size, registers
        /// the controller and hands it to MarketSystem.EnterToParking.
        /// </summary>
        public PeopleController CreateNormalClient(int groupSize)
        {
            if((_activePeople.Count + _peopleToDelete.Count)>= MAX_SIMULATENOUS_PEOPLE)
            {
                //Max peoples reached
                Debug.LogWarning("Ignoring create people. Limit reached. Active: " + _activePeople.Count + " To delete: " +
                    _peopleToDelete.Count + " Limit: " + MAX_SIMULATENOUS_PEOPLE);
                return null;
            }

            int id = IdCounter;   
            IdCounter++;                       
            
            PeopleModel peopleModel = new PeopleModel() { id = id};
            peopleModel.groupSize = groupSize;

            var clientController = new PeopleController(_marketSystem, peopleModel, GenerateNewPeopleView(), this, VIPSystem);
            clientController.Initialize();

            _activePeople.Add(id, clientController);
            _marketSystem.EnterToParking(id, clientController, peopleModel);
            return clientController;
        }

        /// <summary>
        /// Picks the group size from one research probability p: a roll at or below p squared gives
        /// 4, at or below p gives 3, and anything else gives 2. With p = 0.5 the chances are 25%
        /// four, 25% three and 50% two.
        /// </summary>
        public PeopleController CreateNormalRandomClient()
        {
            int groupSize;
            float probThreePeopleInside = _researchModel.probailityTwoPeopleInside;
            float probFourPeopleInside = _researchModel.probailityTwoPeopleInside * _researchModel.probailityTwoPeopleInside;
            float rnd = Random.Range(0.0f, 1.0f);
            if (rnd <= probFourPeopleInside)
            {
                groupSize = 4;
            }
            else if (rnd <= probThreePeopleInside)
            {
                groupSize = 3;
            }
            else
            {
                groupSize = 2;
            }

            return CreateNormalClient(groupSize);
        }

        /// <summary>
        /// VIP groups take the next id but are built by VIPSystem.CreatePerson and sent straight
        /// into the VIP zone instead of to parking.
        /// </summary>
        public PeopleController CreateVIPClient()
        {
            int id = IdCounter;
            IdCounter++;

            var vipController = VIPSystem.CreatePerson(id);
            _activePeople.Add(id, vipController);
            _marketSystem.EnterVIPZone(vipController);

            return vipController;
        }

        /// <summary>
        /// Chooses the step after a zone. The group queues for another waiting zone while it has
        /// visited fewer zones than MarketSystem reports available; otherwise it goes to checkout
        /// if it has a car, or to the exit if not. With 3 available zones, a group with 2 visited
        /// queues again and one with 3 leaves.
        /// </summary>
        public void SetInWaitingZone(int id)
        {
            int visitedZonesCount = GetVisitedZonesCount(id);

            if (visitedZonesCount < 0) //client does not have controller anymore
            {
                return;
            }

            if(visitedZonesCount < _marketSystem.GetAvaiableZones())
            {
                GoToWaitingZone(id);
            }
            else
            {
                //Player buys all products in zones
                if (_activePeople[id].HasCar())
                {
                    GoToCheckout(id);
                }
                else
                {
                    GoToExit(id);
                }
            }
        }

        private void GoToWaitingZone(int id)
        {
            var controllerInst = GetControllerFor(id);

            if (controllerInst == null)
                return;

            _marketSystem.AddToWaitingZoneQueue(id);
            controllerInst.GoToWaitingZone();
        }

        public int GetVisitedZonesCount(int clientId)
        {
            var controllerInst = GetControllerFor(clientId);
            if (controllerInst == null)
                return -1;
            else
                return controllerInst.GetZonesVisited();
        }

        /// <summary>
        /// This method and the other direct dictionary lookups below throw KeyNotFoundException for
        /// ids that are not active.
        /// </summary>
        public void ExitMarket(int peopleId)
        {
            _activePeople[peopleId].ExitMarket();
        }

        public void GoToExit(int peopleId)
        {
            _activePeople[peopleId].GoToExit();
        }

        public void GoToCheckout(int peopleId)
        {
            _activePeople[peopleId].GoToCheckout();
        }

        /// <summary>
        /// Takes a group out of the waiting zone early. A group that visited no zone takes the
        /// angry variants: angry checkout with a car, angry exit without one. A group that visited
        /// at least one zone behaves like the final branch of SetInWaitingZone.
        /// </summary>
        public void ForceExitWaiting(int peopleId)
        {
            _marketSystem.RemoveFromWaitingZone(peopleId);
            //It has 0 purchased products at this point, inform it did not make a purchase
            if (_activePeople[peopleId].GetZonesVisited() == 0)
            {
                if (_activePeople[peopleId].HasCar())
                {
                    _activePeople[peopleId].GoToCheckoutWithAngryFX();
                }
                else
                {
                    _activePeople[peopleId].ExitMarketAngry();
                }
            }
            else
            {
                if (_activePeople[peopleId].HasCar())
                {
                    GoToCheckout(peopleId);
                }
                else
                {
                    GoToExit(peopleId);
                }
            }
        }

        /// <summary>
        /// The second deletion step. Each queued id that is still active is removed from
        /// MarketSystem, its controller is disposed, and the view it returns goes back to the pool
        /// before the id leaves the dictionary. The VIP check also runs for ids no longer active.
        /// Clearing the queue at the end means each id is processed once.
        /// </summary>
        public void ProcessDeletedPeople()
        {
            foreach (var peopleId  in _peopleToDelete)
            {
                if (_activePeople.ContainsKey(peopleId))
                {
                    _marketSystem.RemovePeople(peopleId);

                    var people = _activePeople[peopleId];
                    var view = people.Dispose();

                    _gameplayPool.unloadObject(view);
                    _activePeople.Remove(peopleId);
                }

                if (VIPSystem.IsVIPPerson(peopleId))
                {
                    VIPSystem.RemovePerson(peopleId);
                }
            }

            _peopleToDelete.Clear();

        }

        /// <summary>
        /// Multiplies the controller's value by the group size and halves it. A value of 10 with 3
        /// people gives 10 * 3 / 2 = 15, so a pair pays exactly its value.
        /// </summary>
        public double GetValueFor(int peopleId)
        {
            return (_activePeople[peopleId].GetValue() * _activePeople[peopleId].GetModel().groupSize)/2;
        }

        public void ResetValueFor(int peopleId)
        {
            _activePeople[peopleId].GetModel().accumulatedCash = 0;
        }

        public Vector3 GetWorldPosition(int peopleId)
        {
            return _activePeople[peopleId].WorldPosition;
        }

        /// <summary>
        /// Sums the raw GetValue of purchasing groups only, without the group-size factor that
        /// GetValueFor applies.
        /// </summary>
        public double GetTotalAccumulatedValue()
        {
            double total = 0;
            foreach(var keyValue in _activePeople)
            {
                var controller = keyValue.Value;
                if (controller.IsPurchasingInMarket)
                    total += controller.GetValue();
            }

            return total;
        }

        /// <summary>
        /// Enumerating Keys works here because DeletePeople only queues ids; the dictionary itself
        /// changes afterwards, in ProcessDeletedPeople.
        /// </summary>
        public void DeleteAll()
        {
            foreach (int key in _activePeople.Keys)
            {
                DeletePeople(key);
            }

            ProcessDeletedPeople();
        }

        /// <summary>
        /// The first deletion step, which ignores unknown ids. The group stays in _activePeople
        /// until ProcessDeletedPeople runs, so it still counts toward the cap and is still ticked
        /// in its none state.
        /// </summary>
        public void DeletePeople(int id)
        {
            if (_activePeople.ContainsKey(id))
            {
                _activePeople[id].EnterNoneState();
                _peopleToDelete.Add(id);
                if(VIPSystem.IsVIPPerson(id))
                {
                    VIPSystem.RemovePerson(id);
                }
            }
        }

        public void Tick(float deltaTime)
        {
            foreach(var controller in _activePeople.Values)
            {
                controller.Tick(deltaTime);
            }
        }

        public void AddValueTo(int id, double v)
        {
            _activePeople[id].AddValue(v);
        }

        /// <summary>
        /// Views come from the "gameplay" pool under the "PeopleView" key and must carry a
        /// PeopleView component.
        /// </summary>
        PeopleView GenerateNewPeopleView()
        {
            var view = _gameplayPool.getObject("PeopleView").GetComponent<PeopleView>();
            return view;
        }

        /// <summary>
        /// Ignores ids that are no longer active. The amount paid is the group-scaled value from
        /// GetValueFor.
        /// </summary>
        public void PayInCheckout(int clientId)
        {
            if(_activePeople.TryGetValue(clientId, out var people))
            {
                var value = GetValueFor(clientId);
                people.PayInCheckout(value);
            }
        }

        public void MakeLeaveTable(int id)
        {
            var person = GetControllerFor(id);
            if (person == null)
                return;
            
            person.LeaveTable();

        }
    }
}
