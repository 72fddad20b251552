using System.Collections.Generic;
using System.Linq;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.People;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.VIP
{
    /// <summary>
    /// Sends a VIP car now and then (one at a time, while car spawning is enabled), keeps its passengers,
    /// and pays the car's reward (gems, or money: production per second times the multiplier) when the
    /// player claims it.
    /// </summary>
    public class VIPSystem
    {
        private const float MIN_TIME_BETWEEN_CARS = 90f;
        private const float MAX_TIME_BETWEEN_CARS = 180f;
        private const float GEMS_REWARD_PROBABILITY = 0.25f;
        private const int GEMS_REWARD = 5;
        private const float MONEY_REWARD_MULTIPLIER = 60f;

        [Inject] private MarketSystem _marketSystem;
        [Inject(Id = "gameplay")] private Pool.GameObjectPool _pool;

        private Dictionary<int, PeopleVIPController> _people;
        private Dictionary<int, CarVIPController> _cars;
        private float _timeToNextCar;

        public int NewestVIPCarId { get; private set; } = -1;

        public void Init()
        {
            _people = new Dictionary<int, PeopleVIPController>();
            _cars = new Dictionary<int, CarVIPController>();
            _timeToNextCar = Random.Range(MIN_TIME_BETWEEN_CARS, MAX_TIME_BETWEEN_CARS);
        }

        public void Tick(float deltaTime)
        {
            // A disposed controller has no model: its car has left the map.
            foreach (int carId in _cars.Where(pair => pair.Value.Model == null).Select(pair => pair.Key).ToList())
            {
                _cars.Remove(carId);
            }

            _timeToNextCar -= deltaTime;
            if (_timeToNextCar > 0f)
            {
                return;
            }

            _timeToNextCar = Random.Range(MIN_TIME_BETWEEN_CARS, MAX_TIME_BETWEEN_CARS);
            if (_cars.Count == 0 && _marketSystem.IsCarSpawnEnabled)
            {
                CarVIPController car = _marketSystem.CreateVIPCarWithPeople();
                _cars.Add(car.Model.id, car);
                NewestVIPCarId = car.Model.id;
            }
        }

        public PeopleVIPController CreatePerson(int id)
        {
            var model = new PeopleModel { id = id, isVIP = true, groupSize = 1 };
            if (Random.value < GEMS_REWARD_PROBABILITY)
            {
                model.reward = PeopleModel.RewardType.Gems;
                model.rewardVIPGems = GEMS_REWARD;
            }
            else
            {
                model.reward = PeopleModel.RewardType.Money;
                model.rewardVIPMoneyMultiplier = MONEY_REWARD_MULTIPLIER;
            }

            var view = _pool.Provide<PeopleVIPView>("PeopleVIPView");
            var controller = new PeopleVIPController(_marketSystem, model, view, _marketSystem.PeopleSystem, this);
            controller.Initialize();
            _people.Add(id, controller);
            return controller;
        }

        public bool IsVIPPerson(int id)
        {
            return _people.ContainsKey(id);
        }

        /// <summary>Forgets the VIP person and deletes it; a second call does nothing.</summary>
        public void RemovePerson(int id)
        {
            if (_people.Remove(id))
            {
                _marketSystem.PeopleSystem.DeletePeople(id);
            }
        }

        /// <summary>The VIP walk is over: the person goes back to its car.</summary>
        public void ExitMarket(int id)
        {
            _marketSystem.ExitMarket(id);
        }

        public void ForceParkVIPCars()
        {
            foreach (CarVIPController car in _cars.Values)
            {
                if (car.Model != null && car.Model.TravelPhase != Cars.CarMovementView.Phase.Leaving)
                {
                    car.ForcePark();
                }
            }
        }

        public CarVIPController FindCar(int carId)
        {
            _cars.TryGetValue(carId, out CarVIPController car);
            return car;
        }

        public double CalculateMoneyReward(float multiplier)
        {
            return _marketSystem.GetModel().TotalProductionPerSecond * multiplier;
        }

        /// <summary>Pays the car's reward, then the car leaves with its passengers.</summary>
        public void ClaimCarReward(int carId)
        {
            CarVIPController car = FindCar(carId);
            if (car.HasGemsAsReward)
            {
                _marketSystem.AddGems(car.GemsRewardAmount);
            }
            else
            {
                _marketSystem.AddMoneyAmount(CalculateMoneyReward(car.MoneyRewardMultiplier));
            }

            car.RemovePeopleInside();
            car.ExitParking();
        }
    }
}
