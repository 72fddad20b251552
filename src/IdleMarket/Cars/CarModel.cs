/*
 * Holds the state of one car: id and VIP flag, slot assignment, passengers, how many have
 * returned, travel phase and queue slot. The controller fills and reads these fields as the car
 * parks and waits.
 */
using Zaltanix.IdleMarket.Parking;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.IdleMarket.Cars
{
    public class CarModel
    {
        /// <summary>
        /// parkingSlotIndex uses -1 for an underground slot and -2 for no slot; non-negative values
        /// are surface slot indices.
        /// </summary>
        public const int PARKING_SLOT_UNDERGROUND = -1;            // The car is parking in the undergound parking slot
        public const int NO_PARKING_SLOT_INDEX = -2;
        public const int PARKING_BUS_STOP = 1000;

        public int id;
        public bool isVIP;

        public bool IsParkingSlotUnderground => parkingSlotIndex == PARKING_SLOT_UNDERGROUND;

        public bool HasParkingSlot => parkingSlotIndex != NO_PARKING_SLOT_INDEX;

        public CarView Owner { get; set; }
        public string Id => "Car_" + id;
        /// <summary>
        /// Counts as parked in either the surface or the underground parked phase.
        /// </summary>
        public bool IsParked => TravelPhase == CarMovementView.Phase.Parked || TravelPhase == CarMovementView.Phase.ParkedUnderground;

        public bool IsParkedFacingRight { get; set; }

        public bool IsParkedFacingLeft { get; set; }

        public ParkingSlot UsedSlot { get; set; }

        public List<People.PeopleController> peopleInside = new List<People.PeopleController>();

        public int parkingSlotIndex = NO_PARKING_SLOT_INDEX;
        public int undergroundParkingSlotIndex = NO_PARKING_SLOT_INDEX;
        /// <summary>
        /// Compared by the controller against peopleInside.Count to decide when every passenger is
        /// back and the car may leave.
        /// </summary>
        public int returnedPeopleCount = 0;

        // Travel data
        public CarMovementView.Phase TravelPhase { get; set; }

        public int QueueSlotIndex { get; set; }

        public CarModel(int id)
        {
            this.id = id;
        }
    }
}
