/*
 * Drives one car through arrival, parking, releasing passengers, waiting for them and leaving,
 * advancing a status value on each Tick. The constructor binds view callbacks, so the market's
 * parking controller hears when the car reaches or leaves a surface or underground slot.
 * StartParking must run before Tick does anything useful. When the view reports parking done,
 * passengers are released one by one through a coroutine hosted on the market system, or, if no
 * parking was obtained, the car and its passengers are deleted. Returning passengers are counted,
 * and once all are back the car exits and is deleted on reaching its zone.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.IdleMarket.Events;
using Zaltanix.IdleMarket.People;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Cars
{
    public class CarController
    {
        /// <summary>
        /// Tick only acts in GOING_TO_PARKING and EXITTING; in NONE and WAITING_TO_RETURN_PEOPLE
        /// progress comes from outside calls such as OnePeopleReturned or ExitParking.
        /// </summary>
        protected enum eStatus
        {
            NONE,
            GOING_TO_PARKING,
            WAITING_TO_RETURN_PEOPLE,
            EXITTING
        }

        [Inject(Id = "gameplay")]   private Pool.GameObjectPool     _gameplayerObjectPool;
        [Inject]                    private CarSystem               _carSystem;
        [Inject]                    private People.PeopleSystem     _peopleSystem;
        [Inject]                    private Market.MarketSystem     _marketSystem;

        [Inject]    protected Messaging.IMessageBus MessageBus { get; private set; }

        public CarModel Model { get; private set; }
        public CarView  View { get; private set; }

        protected eStatus Status = eStatus.NONE;

        /// <summary>
        /// Result of View.EnterParking, checked when the approach ends to choose between letting
        /// passengers out and deleting everything.
        /// </summary>
        private bool hasParking;

        // Proxy
        public bool IsCarParked => View.IsCarParked;

        /// <summary>
        /// The view is initialized with the model before its callbacks are assigned, so the
        /// callbacks exist by the time any animation or click can fire.
        /// </summary>
        public CarController(CarModel model, CarView view)
        {
            Model                       = model;
            View                        = view;
            
            View.Initialize(Model);
            View.OnClicked              = OnClickedEvent;
            View.OnParkInSlotFinished   = OnParkInSlotFinished;
            View.OnParkOutOfSlotFinised = OnParkOutOfSlotFinished;
        }

        public void AssociateWithParkingSlot(int parkingSlotIndex)
        {
            Model.parkingSlotIndex = parkingSlotIndex;
        }

        public void BreakParkingSlotAssociation()
        {
            Model.parkingSlotIndex = CarModel.NO_PARKING_SLOT_INDEX;
        }

        /// <summary>
        /// Sets the status before spawning, so the next Tick starts polling the view for the end of
        /// the approach.
        /// </summary>
        public void StartParking()
        {
            Status      = eStatus.GOING_TO_PARKING;

            View.SpawnCar();
            hasParking  = View.EnterParking();
        }

        /// <summary>
        /// Returns the view object to the gameplay pool and drops both references, so the
        /// controller must not be ticked or used afterwards.
        /// </summary>
        public void Dispose()
        {
            View.Dispose();
            _gameplayerObjectPool.unloadObject(View.gameObject);
            View    = null;
            Model   = null;
        }

        public void ForcePark ()
        {
            View.ForcePark();
        }

        /// <summary>
        /// Skips the approach: the car is placed at once and every passenger is enabled immediately
        /// at the slot, without the random delays used by SpawnPeople.
        /// </summary>
        public void ForceParked()
        {
            View.ForcePark();
            Status = eStatus.WAITING_TO_RETURN_PEOPLE;
            foreach (PeopleController man in Model.peopleInside)
                man.EnablePerson(Model.parkingSlotIndex, this);
        }

        public void Tick(float deltaTime)
        {
            switch(Status)
            {
                case eStatus.GOING_TO_PARKING:
                    StateGoingToParking();
                    break;

                case eStatus.EXITTING:
                    StateExitting();
                    break;
            }
        }

        /// <summary>
        /// Deletion is requested once and the status reset to NONE, so later Ticks do nothing while
        /// the car system removes the car.
        /// </summary>
        protected virtual void StateExitting()
        {
            if (View.hasArrivedToZone)
            {
                _carSystem.DeleteCar(Model.id);
                Status = eStatus.NONE;
            }
        }

        /// <summary>
        /// With no parking, status drops to NONE because the car and its passengers are deleted
        /// rather than driven out.
        /// </summary>
        protected virtual void StateGoingToParking()
        {
            if (View.IsParkingFinished())
            {
                if (hasParking)
                {
                    Status = eStatus.WAITING_TO_RETURN_PEOPLE;
                    _marketSystem.StartCoroutine(SpawnPeople());
                }
                else
                {
                    PrepareDeleteCarAndPeople();
                    Status = eStatus.NONE;
                }
            }
        }

        /// <summary>
        /// CarController is not a MonoBehaviour, so the coroutine runs on the market system. Each
        /// passenger, the first included, waits a random 0.2 to 0.8 seconds before leaving the car
        /// and announcing the spawn on the message bus.
        /// </summary>
        IEnumerator SpawnPeople()
        {
            foreach (var people in Model.peopleInside)
            {
                yield return new WaitForSeconds(Random.Range(0.2f, 0.8f));
                people.StartFromCar(Model.parkingSlotIndex, this);
                MessageBus.Notify(new PeopleSpawnedFromCarEvent(people, this));
            }
        }

        /// <summary>
        /// Removes the car first, then each passenger by id through the people system.
        /// </summary>
        void PrepareDeleteCarAndPeople()
        {
            _carSystem.DeleteCar(Model.id);
            foreach(var people in Model.peopleInside)
            {
                _peopleSystem.DeletePeople(people.GetId());
            }
        }

        public void AddPeople(PeopleController newPeople)
        {
            Model.peopleInside.Add(newPeople);
        }

        /// <summary>
        /// With three passengers, the third call makes the count 3, and 3 &gt;= 3 sends the car
        /// out; with no passengers, the first call already exits.
        /// </summary>
        public void OnePeopleReturned()
        {
            Model.returnedPeopleCount++;
            if (Model.returnedPeopleCount >= Model.peopleInside.Count)
                ExitParking();
        }

        public void ExitParking()
        {
            Status = eStatus.EXITTING;
            View.ExitParking();
        }

        protected virtual void OnClickedEvent(CarView clickedCarView)
        {
            
        }

        /// <summary>
        /// Underground slots are reported by their underground index, surface slots by passing the
        /// whole model.
        /// </summary>
        private void OnParkInSlotFinished()
        {
            if (Model.IsParkingSlotUnderground)
            {
                _marketSystem.parkingController.OnCarEntersUndergroundParking(Model.undergroundParkingSlotIndex);
            }
            else
                _marketSystem.parkingController.OnCarParkInSurfaceSlotFinished(Model);
        }

        private void OnParkOutOfSlotFinished()
        {
            if (Model.IsParkingSlotUnderground)
                _marketSystem.parkingController.OnCarLeavesUndergroundParking(Model.undergroundParkingSlotIndex);
            else
                _marketSystem.parkingController.OnCarStartsParkingOutOfSurfaceSlot(Model);
        }

        // Zenject
        public class Factory : Factory<CarModel, CarView, CarController> { }
    }
}
