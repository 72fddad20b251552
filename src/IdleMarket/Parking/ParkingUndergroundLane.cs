/*
 * Tracks a set number of underground parking slots with two parallel flag arrays, one marking
 * reservations and one marking parked cars. Reservation-based counts decide whether another slot
 * can be handed out, while parked-based counts drive what the player sees, so a slot that is
 * reserved but not yet occupied lowers the first count but not the second. Initialize or Resize
 * must run before any query or mutation, because the arrays start null. Resizing keeps the flags
 * of slots that still fit and drops the rest.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.Parking {
    public class ParkingUndergroundLane : MonoBehaviour {
        [Header("Parameters")]
        [SerializeField]
        public int Capacity;

        [Header("References")]
        [SerializeField]
        public Transform[] EntryPath;
        [SerializeField]
        public Transform[] ExitPath;
        [SerializeField]
        public Transform[] Walkway;

        // An array to keep track of used spots
        private bool[] _isCarParked;
        /// <summary>
        /// Set by ReserveSlot and cleared only by FreeSlot; after every Resize it has the same
        /// length as the parked flags.
        /// </summary>
        private bool[] _isReserved;

        public int ReservedSlotsCount {
            get {
                int count = 0;
                for (int i = 0; i < _isReserved.Length; i++) {
                    if (_isReserved[i]) {
                        count++;
                    }
                }

                return count;
            }
        }

        public int UsedSlotsCount {
            get {
                int count = 0;
                for (int i = 0; i < _isCarParked.Length; i++) {
                    if (_isCarParked[i]) {
                        count++;
                    }
                }

                return count;
            }
        }

        public int TotalSlotsCount {
            get {
                return Capacity;
            }
        }

        /// <summary>
        /// Counts against reservations, not parked cars: with capacity 6, two slots reserved and
        /// one parked, this gives 4 while VisuallyAvailableSlotsCount gives 5.
        /// </summary>
        public int AvailableSlotsCount {
            get {
                return TotalSlotsCount - ReservedSlotsCount;
            }
        }

        public int VisuallyAvailableSlotsCount {
            get {
                return TotalSlotsCount - UsedSlotsCount;
            }
        }

        public bool HasSlotAvailable {
            get {
                return AvailableSlotsCount > 0;
            }
        }

        /// <summary>
        /// Re-applies the current Capacity, which allocates the arrays on the first call and
        /// otherwise keeps every existing flag.
        /// </summary>
        public void Initialize() {
            Resize(Capacity);
        }

        /// <summary>
        /// Overwrites Capacity so TotalSlotsCount follows the new size; shrinking from 18 to 12
        /// discards the flags of slots 12 to 17, and growing adds slots that start free.
        /// </summary>
        public void Resize(int capacity) {
            Debug.Log("#Parking# Resizing underground parking to " + capacity);
            Capacity = capacity;
            _isCarParked = Resize(_isCarParked, capacity);
            _isReserved = Resize(_isReserved, capacity);
        }

        /// <summary>
        /// Copies the overlapping prefix into a new array; a null source yields an all-false array
        /// of the requested size.
        /// </summary>
        private static bool[] Resize(bool[] source, int size) {
            bool[] newSource = new bool[size];
            if (source != null) {
                for (int i = 0; i < source.Length && i < size; i++) {
                    newSource[i] = source[i];
                }
            }
            return newSource;
        }

        /// <summary>
        /// Returns the lowest unreserved index and ignores the parked flag, or -1 when every slot
        /// is reserved or the capacity is zero.
        /// </summary>
        public int SelectAvailableSlotIndex() {
            for (int i = 0; i < _isReserved.Length; i++) {
                if (!_isReserved[i]) {
                    return i;
                }
            }

            return -1;
        }

        public bool IsSlotReserved(int slotIndex) {
            if (slotIndex < 0) {
                return false;
            }

            if (slotIndex >= _isReserved.Length) {
                return false;
            }

            return _isReserved[slotIndex];
        }

        public bool IsCarParked(int slotIndex) {
            if (slotIndex < 0) {
                return false;
            }
            if (slotIndex >= _isCarParked.Length) {
                return false;
            }
            return _isCarParked[slotIndex];
        }

        /// <summary>
        /// True only for an in-range slot that is neither reserved nor parked.
        /// </summary>
        public bool IsFree(int slotIndex) {
            if (slotIndex < 0) {
                return false;
            }

            if (slotIndex >= _isReserved.Length) {
                return false;
            }

            if (slotIndex >= _isCarParked.Length) {
                return false;
            }

            if (_isReserved[slotIndex]) {
                return false;
            }

            if (_isCarParked[slotIndex]) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Out-of-range indices are ignored without any signal, so the caller cannot tell a
        /// rejected request from an accepted one.
        /// </summary>
        public void ReserveSlot(int slotIndex) {
            if (slotIndex < 0) {
                return;
            }
            if (slotIndex >= _isReserved.Length) {
                return;
            }
            _isReserved[slotIndex] = true;
        }

        /// <summary>
        /// Sets only the parked flag and leaves the reservation flag as it is, so a caller that
        /// wants both must also call ReserveSlot.
        /// </summary>
        public void UseSlot(int slotIndex) {
            if (slotIndex < 0) {
                return;
            }
            if (slotIndex >= _isCarParked.Length) {
                return;
            }
            _isCarParked[slotIndex] = true;
        }

        /// <summary>
        /// Clears both flags at once, which returns the slot to the state that IsFree checks for.
        /// </summary>
        public void FreeSlot(int slotIndex) {
            if (slotIndex < 0) {
                return;
            }

            if (slotIndex >= _isReserved.Length) {
                return;
            }

            if (slotIndex >= _isCarParked.Length) {
                return;
            }

            _isReserved[slotIndex] = false;
            _isCarParked[slotIndex] = false;
        }
    }
}
