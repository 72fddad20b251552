/*
 * Tracks the slots of one lane with two parallel flag arrays. _reserved is set when a car is given
 * a slot, _used when the car stands in it, and FreeSlot clears both. Initialize must run before
 * any other member: it collects the ParkingSlot children, inactive ones included, and numbers
 * them. Slots are found by reference through IndexOf. The path methods join a slot's man position
 * with the walkway in either direction.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Zaltanix.IdleMarket.Parking
{
    /// <summary>
    /// A row of surface slots (its ParkingSlot children). Cars come in through EntryPath and leave through
    /// ExitPath; people walk along Walkway between the slots and the market entry.
    /// </summary>
    public class ParkingLane : MonoBehaviour
    {
        [SerializeField] public Transform[] EntryPath = new Transform[0];
        [SerializeField] public Transform[] ExitPath = new Transform[0];
        [SerializeField] public Transform[] Walkway = new Transform[0];

        private ParkingSlot[] _slots;
        private bool[] _reserved;
        private bool[] _used;

        public int SlotsCount => _slots.Length;
        /// <summary>
        /// A slot reserved by a car that is still driving in is unavailable here but still counts
        /// as visually available.
        /// </summary>
        public int AvailableSlotsCount => _reserved.Count(reserved => !reserved);
        public int VisuallyAvailableSlotsCount => _used.Count(used => !used);
        public bool HasSlotAvailable => AvailableSlotsCount > 0;

        public void Initialize(int firstGlobalIndex)
        {
            _slots = GetComponentsInChildren<ParkingSlot>(true);
            _reserved = new bool[_slots.Length];
            _used = new bool[_slots.Length];
            for (int i = 0; i < _slots.Length; i++)
            {
                // With firstGlobalIndex 10 and 4 slots, the slots get global indices 10 to 13.
                _slots[i].GlobalIndex = firstGlobalIndex + i;
            }
        }

        public ParkingSlot GetSlot(int localIndex)
        {
            return _slots[localIndex];
        }

        public int IndexOf(ParkingSlot slot)
        {
            // Returns -1 for a slot of another lane. ReserveSlot, UseSlot and FreeSlot need a slot
            // of this lane, or the array access throws.
            return Array.IndexOf(_slots, slot);
        }

        public bool HasSlot(ParkingSlot slot)
        {
            return IndexOf(slot) >= 0;
        }

        public void ReserveSlot(ParkingSlot slot)
        {
            _reserved[IndexOf(slot)] = true;
        }

        public void UseSlot(ParkingSlot slot)
        {
            _used[IndexOf(slot)] = true;
        }

        public void FreeSlot(ParkingSlot slot)
        {
            _reserved[IndexOf(slot)] = false;
            _used[IndexOf(slot)] = false;
        }

        /// <returns>A random slot that is not reserved, or null.</returns>
        public ParkingSlot GetRandomAvailableSlot()
        {
            // Lists the unreserved local indices and picks one uniformly. With 4 slots and slot 1
            // reserved, free is [0, 2, 3], and Random.Range(0, 3) chooses among those three.
            int[] free = Enumerable.Range(0, _slots.Length).Where(i => !_reserved[i]).ToArray();
            return free.Length == 0 ? null : _slots[free[UnityEngine.Random.Range(0, free.Length)]];
        }

        public Vector3[] CreatePathFromSlotToMarket(int localIndex)
        {
            // Toward the market: the slot's man position first, then the walkway in its stored
            // order.
            return new[] { _slots[localIndex].ManPosition }.Concat(Walkway.Select(point => point.position)).ToArray();
        }

        public Vector3[] CreatePathFromMarketToSlot(int localIndex)
        {
            // The same route backwards, ending at the slot's man position.
            return Enumerable.Reverse(Walkway).Select(point => point.position).Append(_slots[localIndex].ManPosition).ToArray();
        }
    }
}
