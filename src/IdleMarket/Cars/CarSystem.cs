using System;
using System.Collections.Generic;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.VIP;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Cars
{
    /// <summary>
    /// Owns the cars in the market. While car spawning is enabled it sends a car with a random group at
    /// the parking's rate (cars per minute) whenever the parking has a free place; it ticks every car and
    /// removes the deleted ones at the end of the frame.
    /// </summary>
    public class CarSystem : MonoBehaviour
    {
        /// <summary>The car skins of a decoration scene (see CustomCarVisuals).</summary>
        [Serializable]
        public struct Visuals
        {
            public Mesh[] carMeshes;
        }

        [Inject(Id = "gameplay")] private Pool.GameObjectPool _pool;
        [Inject] private MarketSystem _marketSystem;
        [Inject] private CarController.Factory _carFactory;
        [Inject] private CarVIPController.Factory _vipCarFactory;

        private readonly Dictionary<int, CarController> _cars = new Dictionary<int, CarController>();
        private readonly List<int> _carsToDelete = new List<int>();
        private int _nextId;
        private float _timeToNextCar;

        public CarController CreateNormalCar()
        {
            CarController car = _carFactory.Create(new CarModel(_nextId++), TakeView<CarView>("CarView"));
            _cars.Add(car.Model.id, car);
            return car;
        }

        public CarVIPController CreateVipCar()
        {
            CarVIPController car = _vipCarFactory.Create(new CarModel(_nextId++) { isVIP = true }, TakeView<CarVIPView>("CarVIPView"));
            _cars.Add(car.Model.id, car);
            return car;
        }

        public void Tick(float deltaTime)
        {
            _timeToNextCar -= deltaTime;
            if (_timeToNextCar <= 0f)
            {
                _timeToNextCar = 60f / (float)_marketSystem.parkingController.GetProduction();
                if (_marketSystem.IsCarSpawnEnabled
                    && _marketSystem.parkingController.HasAvailableSlot
                    && !_marketSystem.PeopleSystem.HasReachedMaxPeople)
                {
                    _marketSystem.CreateRandomCar();
                }
            }

            foreach (CarController car in _cars.Values)
            {
                car.View.Tick(deltaTime);
                car.Tick(deltaTime);
            }
        }

        public void DeleteCar(int carId)
        {
            _carsToDelete.Add(carId);
        }

        public void ProcessDeletedCars()
        {
            foreach (int carId in _carsToDelete)
            {
                if (_cars.TryGetValue(carId, out CarController car))
                {
                    car.Dispose();
                    _cars.Remove(carId);
                }
            }
            _carsToDelete.Clear();
        }

        public void DeleteAll()
        {
            _carsToDelete.AddRange(_cars.Keys);
            ProcessDeletedCars();
        }

        /// <summary>
        /// Snaps every car that holds a parking place (and is not leaving) onto it, after the parking
        /// prefab was swapped. VIP cars are snapped by VIPSystem.
        /// </summary>
        public void ParkAllCars()
        {
            foreach (CarController car in _cars.Values)
            {
                if (!car.Model.isVIP && car.Model.HasParkingSlot && car.Model.TravelPhase != CarMovementView.Phase.Leaving)
                {
                    car.ForcePark();
                }
            }
        }

        private T TakeView<T>(string prefabName) where T : CarView
        {
            T view = _pool.Provide<T>(prefabName);
            view.ApplyVisuals(_marketSystem.View.CarVisuals);
            return view;
        }
    }
}
