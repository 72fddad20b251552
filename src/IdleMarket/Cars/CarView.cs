using System;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Parking;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Cars
{
    /// <summary>
    /// A pooled car. It drives from the parking entry to the place the parking reserved for it (or through
    /// the parking when there is none), parks, and drives out when its group is back. Park-in, park-out and
    /// taps reach the controller through the CarAnimatorBinder of its visual child.
    /// </summary>
    [RequireComponent(typeof(CarMovementView))]
    public class CarView : MonoBehaviour
    {
        [Inject] protected MarketSystem _marketSystem;

        public Action<CarView> OnClicked;
        public Action OnParkInSlotFinished;
        public Action OnParkOutOfSlotFinised;

        /// <summary>True once the drive out of the parking has ended.</summary>
        public bool hasArrivedToZone;

        protected CarModel _model;
        protected CarMovementView _movement;
        private CarAnimatorBinder _animatorBinder;
        private bool _parkingFinished;

        public bool IsCarParked => _model.IsParked;
        public GameObject VisualObject => _animatorBinder.gameObject;

        protected ParkingController Parking => _marketSystem.parkingController;

        public void Initialize(CarModel model)
        {
            _model = model;
            _model.Owner = this;
            _model.TravelPhase = CarMovementView.Phase.None;
            name = model.Id;
            hasArrivedToZone = false;
            _parkingFinished = false;

            _movement = GetComponent<CarMovementView>();
            _animatorBinder = GetComponentInChildren<CarAnimatorBinder>(true);
            _animatorBinder.OnParkInFinished = () => OnParkInSlotFinished?.Invoke();
            _animatorBinder.OnParkOutFinished = () => OnParkOutOfSlotFinised?.Invoke();
            _animatorBinder.OnClicked = () => OnClicked?.Invoke(this);
        }

        public void ApplyVisuals(CarSystem.Visuals visuals)
        {
            if (visuals.carMeshes != null && visuals.carMeshes.Length > 0)
            {
                GetComponentInChildren<MeshFilter>(true).mesh = visuals.carMeshes[UnityEngine.Random.Range(0, visuals.carMeshes.Length)];
            }
        }

        public void SpawnCar()
        {
            transform.position = Parking.CarSpawnPoint;
            gameObject.SetActive(true);
        }

        /// <returns>False when the parking had no place: the car then only drives through.</returns>
        public virtual bool EnterParking()
        {
            _model.TravelPhase = CarMovementView.Phase.GoingToParking;
            if (!Parking.ReserveSlotFor(_model))
            {
                _movement.Drive(Parking.CreatePathThroughParking(), () => _parkingFinished = true);
                return false;
            }

            _movement.Drive(Parking.CreatePathToPlace(_model), FinishParking);
            return true;
        }

        public bool IsParkingFinished()
        {
            return _parkingFinished;
        }

        /// <summary>
        /// Puts the car on its place at once (also after the parking prefab was swapped).
        /// </summary>
        public void ForcePark()
        {
            _movement.Place(GetParkPoint());
            if (!_parkingFinished)
            {
                FinishParking();
            }
        }

        public virtual void ExitParking()
        {
            _model.TravelPhase = CarMovementView.Phase.Leaving;
            _animatorBinder.FinishParkOut();
            _movement.Drive(CreatePathOut(), () => hasArrivedToZone = true);
        }

        public void Tick(float deltaTime)
        {
            _movement.Tick(deltaTime);
        }

        public void Dispose()
        {
            _movement.Stop();
            OnClicked = null;
            OnParkInSlotFinished = null;
            OnParkOutOfSlotFinised = null;
        }

        protected virtual Transform GetParkPoint()
        {
            return Parking.GetParkPoint(_model);
        }

        protected virtual Vector3[] CreatePathOut()
        {
            return Parking.CreatePathFromPlace(_model);
        }

        protected void FinishParking()
        {
            _model.TravelPhase = _model.IsParkingSlotUnderground ? CarMovementView.Phase.ParkedUnderground : CarMovementView.Phase.Parked;
            _parkingFinished = true;
            _animatorBinder.FinishParkIn();
        }
    }
}
