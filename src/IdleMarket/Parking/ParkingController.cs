/*
 * Connects cars and people to the parking layout held by ParkingView. ReserveSlotFor picks a
 * surface slot or an underground place, reserves it and records it on the CarModel. The On...
 * callbacks then mark it used once the car has parked and free it as the car leaves. The Create...
 * methods turn the view's transform lists into world-space point arrays for cars, the bus and
 * people on foot. All car exits end through CreatePathForBusExit at the despawn point.
 */
using System.Collections.Generic;
using System.Linq;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Parking
{
    /// <summary>
    /// Controller of the "PARKING" zone over its ParkingView: it hands out surface and underground places,
    /// marks them used and free as cars park and leave, gives the arrival rate, and builds the paths of
    /// cars, people and the bus through the parking.
    /// </summary>
    public class ParkingController : GeneratorControllerBase
    {
        [Inject] private MarketSystem _marketSystem;

        /// <summary>
        /// The base class holds the view untyped; this cast assumes it is a ParkingView.
        /// </summary>
        private ParkingView ParkingView => (ParkingView)_view;

        public bool HasAvailableSlot => ParkingView.GlobalAvailableSlotsCount > 0;
        public int TotalSlotsCount => ParkingView.GlobalSlotsCount;
        public Vector3 CarSpawnPoint => ParkingView.CarSpawnPoint.position;
        public Transform VipParkingPoint => ParkingView.VipParkingPoint;
        public Vector3 VipClientPosition => ParkingView.VipClientPoint.position;

        public override void Init(GeneratorModel model)
        {
            // Registers this controller on the market model before the base set-up runs.
            _marketSystem.GetModel().parkingController = this;
            base.Init(model);
        }

        /// <summary>Cars per minute that come to the market.</summary>
        public double GetProduction()
        {
            return _model.GetCurrentProduction();
        }

        #region Places

        /// <returns>False when neither a surface slot nor an underground place is free.</returns>
        public bool ReserveSlotFor(CarModel car)
        {
            ParkingSlot slot = null;
            // Calls ParkingView.GetRandomAvailableSlot at most Lanes.Length + 1 times and stops at
            // the first non-null result. With 3 lanes that is up to 4 tries.
            for (int i = 0; i <= ParkingView.Lanes.Length && slot == null; i++)
            {
                slot = ParkingView.GetRandomAvailableSlot();
            }

            if (slot != null)
            {
                // Reserving now keeps another car from being given the same place while this one
                // is still driving to it. UsedSlot serves the paths and freeing; the global index
                // lets the slot be found again.
                ParkingView.ReserveSlot(slot);
                car.UsedSlot = slot;
                car.parkingSlotIndex = slot.GlobalIndex;
                return true;
            }

            // Underground fallback, used only when no surface slot was found.
            if (ParkingView.HasUndergroundSlot)
            {
                int index = ParkingView.UndergroundLane.SelectAvailableSlotIndex();
                ParkingView.ReserveUndergroundSlot(index);
                // The car stores the CarModel.PARKING_SLOT_UNDERGROUND marker where a surface
                // global index would go, plus its index within the underground lane.
                car.parkingSlotIndex = CarModel.PARKING_SLOT_UNDERGROUND;
                car.undergroundParkingSlotIndex = index;
                return true;
            }

            return false;
        }

        public Transform GetParkPoint(CarModel car)
        {
            if (car.IsParkingSlotUnderground)
            {
                // Underground cars stop at the last point of the underground entry path, not at a
                // slot.
                return ParkingView.UndergroundLane.EntryPath.Last();
            }

            // After a prefab swap the slot with the same global index is a new object.
            car.UsedSlot = ParkingView.GetSlot(car.parkingSlotIndex);
            return car.UsedSlot.transform;
        }

        public void OnCarEntersUndergroundParking(int slotIndex)
        {
            ParkingView.UseUndergroundSlot(slotIndex);
        }

        /// <summary>
        /// Marks the slot used only once the car stands on it; ReserveSlotFor has already reserved
        /// it.
        /// </summary>
        public void OnCarParkInSurfaceSlotFinished(CarModel car)
        {
            ParkingView.UseSlot(car.UsedSlot);
        }

        public void OnCarLeavesUndergroundParking(int slotIndex)
        {
            ParkingView.FreeUndergroundSlot(slotIndex);
        }

        /// <summary>
        /// The slot is freed as soon as the car starts pulling out, not when it has left the
        /// parking.
        /// </summary>
        public void OnCarStartsParkingOutOfSurfaceSlot(CarModel car)
        {
            ParkingView.FreeSlot(car.UsedSlot);
        }

        #endregion

        #region Car paths

        public Vector3[] CreatePathToPlace(CarModel car)
        {
            // Every car first follows the shared entry path, then its lane's entry points. A
            // surface car ends on its slot's transform.
            List<Vector3> path = Positions(ParkingView.EntryPath);
            if (car.IsParkingSlotUnderground)
            {
                path.AddRange(Positions(ParkingView.UndergroundLane.EntryPath));
            }
            else
            {
                // FindParentLane needs UsedSlot, which ReserveSlotFor or GetParkPoint has set.
                path.AddRange(Positions(ParkingView.FindParentLane(car.UsedSlot).EntryPath));
                path.Add(car.UsedSlot.transform.position);
            }
            return path.ToArray();
        }

        public Vector3[] CreatePathFromPlace(CarModel car)
        {
            // Exits start with the lane's own exit points and then join the shared exit path to
            // the despawn point.
            List<Vector3> path = car.IsParkingSlotUnderground
                ? Positions(ParkingView.UndergroundLane.ExitPath)
                : Positions(ParkingView.FindParentLane(car.UsedSlot).ExitPath);
            path.AddRange(CreatePathForBusExit());
            return path.ToArray();
        }

        public Vector3[] CreatePathThroughParking()
        {
            // For cars that drive through without parking: shared entry, then the shared exit.
            return Positions(ParkingView.EntryPath).Concat(CreatePathForBusExit()).ToArray();
        }

        public Vector3[] CreatePathToVIPPoint()
        {
            List<Vector3> path = Positions(ParkingView.EntryPath);
            // VIP cars stop at the VIP point rather than at a lane slot.
            path.Add(VipParkingPoint.position);
            return path.ToArray();
        }

        public Vector3[] CreatePathFromVIPPoint()
        {
            return CreatePathForBusExit();
        }

        public Vector3[] CreatePathForBusEntry()
        {
            List<Vector3> path = Positions(ParkingView.EntryPath);
            // The bus uses the shared entry path and stops at the bus point.
            path.Add(ParkingView.BusPoint.position);
            return path.ToArray();
        }

        public Vector3[] CreatePathForBusExit()
        {
            List<Vector3> path = Positions(ParkingView.ExitPath);
            path.Add(ParkingView.CarDespawnPoint.position);
            return path.ToArray();
        }

        #endregion

        #region People paths (without the walker's own position)

        public Vector3 GetUndergroundStartManPosition()
        {
            return ParkingView.UndergroundAccessPoint;
        }

        public Vector3 GetSlotStartManPosition(int slotIndex)
        {
            return ParkingView.GetSlot(slotIndex).ManPosition;
        }

        public Vector3[] CreatePathFromSlotToMarket(int slotIndex)
        {
            // The argument is a slot's global index, resolved through ParkingView.
            return ParkingView.CreatePathFromSlotToMarket(ParkingView.GetSlot(slotIndex));
        }

        public Vector3[] CreatePathFromMarketToSlot(int slotIndex)
        {
            return ParkingView.CreatePathFromMarketToSlot(ParkingView.GetSlot(slotIndex));
        }

        public Vector3[] CreatePathToMoveFromUndergroundToMarket()
        {
            return Positions(ParkingView.UndergroundLane.Walkway).ToArray();
        }

        public Vector3[] CreatePathToMoveFromMarketToUndergroundParking()
        {
            // Enumerable.Reverse is used because List<T>.Reverse reverses in place and returns
            // void.
            return Enumerable.Reverse(Positions(ParkingView.UndergroundLane.Walkway)).ToArray();
        }

        public Vector3[] CreatePathFromMarketToVIPCar()
        {
            // A single point: the walker goes straight to the VIP client position.
            return new[] { VipClientPosition };
        }

        public Vector3[] CreatePathFromMarketToOutOfMap()
        {
            // ParkingView chooses one of its on-foot exit paths at random, so people can leave by
            // different routes.
            return Positions(ParkingView.SelectRandomOnFootExitPath()).ToArray();
        }

        public Vector3[] CreatePathFromBusToMarket()
        {
            return Positions(ParkingView.SelectRandomOnFootEntryPath()).ToArray();
        }

        #endregion

        /// <summary>
        /// Positions are copied when the path is built, so a path does not follow later moves of
        /// the transforms.
        /// </summary>
        private static List<Vector3> Positions(Transform[] points)
        {
            return points.Select(point => point.position).ToList();
        }
    }
}
