/*
 * Plain mutable data for one customer group, shared by PeopleController, PeopleView and the state
 * classes. status names the current state, targets are written here for states and the view to
 * read, and the car-based properties fall back to defaults when no car is set.
 */
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Market.Model;
using Zaltanix.IdleMarket.Shops;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    public class PeopleModel
    {
        public enum eStatus
        {
            PARKING, WAITING, WAY_TO_SHOP_QUEUE, WAY_TO_EMPLOYEE, WAY_TO_CHECKOUT, CHECKOUT, WAY_TO_PARKING, EXIT, VIP_PATH, NONE
        }

        public enum RewardType
        {
            None = 0,
            Money = 1,
            Gems = 2,
            MoneyFromMissingGems = 3
        }

        public int id;
        public eStatus status;
        public double accumulatedCash;
        public float extraTimeForNextWaitInZone;
        public RewardType reward;
        public bool isVIP;
        public int rewardVIPGems;
        public float rewardVIPMoneyMultiplier = 0;

        /// <summary>
        /// Bit set of visited zone ids, kept in step with totalVisitedZones by
        /// PeopleController.MarkHasVisited.
        /// </summary>
        public int visitedZonesORed;
        public int totalVisitedZones;

        internal EmployeeController targetEmployee;
        internal Vector3 targetPosition;
        internal GeneratorController targetZone;

        public CheckoutController checkoutController;

        public CarController car;
        /// <summary>
        /// With no car, these report NO_PARKING_SLOT_INDEX and false for the slot checks.
        /// </summary>
        public int parkingSlot => car == null ? CarModel.NO_PARKING_SLOT_INDEX : car.Model.parkingSlotIndex;
        public bool IsCarParkedUnderground => car == null ? false : car.Model.IsParkingSlotUnderground;
        public bool HasCarParkingSlotAssigned => car == null ? false : car.Model.HasParkingSlot;

        public int groupSize = 1;
        public int tableIndex = Table.NO_TABLE_INDEX;
    }
}
