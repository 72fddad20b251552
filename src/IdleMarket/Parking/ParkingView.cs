/*
 * Drives the parking lot's visuals for a generator: it loads a prefab chosen by employee count,
 * exposes that prefab's points, lanes and queue slots, and reserves, occupies and frees slots.
 * Reserved and used flags are kept twice, in the lanes and in this view's own arrays. Surface
 * flags are indexed by global slot index and underground flags by lane index, so when
 * OnAfterVisualRefresh loads a new prefab the saved flags are pushed back into the fresh lanes.
 * Every reserve, use or free call updates both copies, and use or free also refreshes the usage
 * label. The underground count properties report zero slots when the prefab has no underground
 * lane.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Utils;
using Zaltanix.IdleMarket.VIP;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Zaltanix.IdleMarket.Parking {
	public class ParkingView : GeneratorViewBase {
		private ParkingVisualModel _parkingVisualModel;

		/// <summary>
		/// Surface flags indexed by ParkingSlot.GlobalIndex; they are allocated with
		/// MAX_PARKING_SLOTS entries, so every global index must stay below 256.
		/// </summary>
		private bool[] _usedPositions;
		private bool[] _reservedPositions;

		/// <summary>
		/// Underground flags indexed by underground slot index; like the surface arrays they
		/// outlive prefab swaps and are dropped only by Reset.
		/// </summary>
		private bool[] _undergroundReserved;
		private bool[] _undergroundUsed;

		[Inject]
		private PeopleSystem _peopleSystem;
		[Inject]
		private MarketSystem _marketSystem;
		[Inject]
		private CarSystem _carSystem;

		[Inject]
		protected VIPSystem VIPSystem { get; private set; }

		public Transform VipParkingPoint {
			get {
				return _parkingVisualModel.VipPoint;
			}
		}

		public Transform VipClientPoint {
			get {
				return _parkingVisualModel.VipClientPoint;
			}
		}

		public Transform CarSpawnPoint {
			get {
				return _parkingVisualModel.CarSpawnPoint;
			}
		}

		public Transform[] EntryPath {
			get {
				return _parkingVisualModel.EntryPath;
			}
		}

		public Transform BusPoint {
			get {
				return _parkingVisualModel.BusPoint;
			}
		}

		public Transform CarDespawnPoint {
			get {
				return _parkingVisualModel.CarDespawnPoint;
			}
		}

		public Transform[] ExitPath {
			get {
				return _parkingVisualModel.ExitPath;
			}
		}

		public ParkingLane[] Lanes {
			get {
				return _parkingVisualModel.Lanes;
			}
		}

		public ParkingUndergroundLane UndergroundLane {
			get {
				return _parkingVisualModel.UndergroundParking;
			}
		}

		public ParkingQueueSlot[] QueueSlots {
			get {
				return _parkingVisualModel.QueueSlots;
			}
		}

		public ParkingUsageDisplayer UsageDisplayer {
			get {
				return _parkingVisualModel.UsageDisplayer;
			}
		}

		public int SurfaceVisuallyAvailableSlotsCount {
			get {
				return _parkingVisualModel.SurfaceVisuallyAvailableSlots;
			}
		}

		public int SurfaceAvailableSlotsCount {
			get {
				return _parkingVisualModel.SurfaceAvailableSlots;
			}
		}

		public int SurfaceSlotsCount {
			get {
				return _parkingVisualModel.SurfaceSlotsCount;
			}
		}

		public int UndergroundVisuallyAvailableSlotsCount {
			get {
				return _parkingVisualModel.UndergroundVisuallyAvailableSlotsCount;
			}
		}

		public int UndergroundAvailableSlotsCount {
			get {
				return _parkingVisualModel.UndergroundAvailableSlotsCount;
			}
		}

		public int UndergroundSlotsCount {
			get {
				return _parkingVisualModel.UndergroundSlotsCount;
			}
		}

		/// <summary>
		/// Adds the surface and underground counts of slots without a parked car; the underground
		/// part is zero when the prefab has no underground lane.
		/// </summary>
		public int GlobalVisuallyAvailableSlotsCount {
			get {
				return _parkingVisualModel.SurfaceVisuallyAvailableSlots + UndergroundVisuallyAvailableSlots;
			}
		}

		public int GlobalAvailableSlotsCount {
			get {
				return _parkingVisualModel.SurfaceAvailableSlots + UndergroundAvailableSlots;
			}
		}

		public int GlobalSlotsCount {
			get {
				return SurfaceSlotsCount + TotalUndergroundSlotsCount;
			}
		}

		/// <summary>
		/// Sizes the underground lane from the employee count at six slots per employee beyond
		/// nine: 12 employees give level 3 and 18 slots, while 9 or fewer give none.
		/// </summary>
		public override void Init(GeneratorModel model) {
			base.Init(model);

			if (UndergroundLane != null) {
				int undergroundLevel = Mathf.Max(0, model.TotalEmployees - 9);
				UndergroundLane.Initialize();
				UndergroundLane.Resize(undergroundLevel * 6);
			}

			UsageDisplayer.Show(_parkingVisualModel);

			RefreshUsage();
		}

		/// <summary>
		/// Re-applies the employee-based underground capacity before updating the label, so hiring
		/// past nine employees grows the lane without a prefab swap; the _model check skips the
		/// resize until a model has been supplied.
		/// </summary>
		public void RefreshUsage() {
			if (_model != null && UndergroundLane != null) {
				int undergroundLevel = Mathf.Max(0, _model.TotalEmployees - 9);
				UndergroundLane.Resize(undergroundLevel * 6);
			}

			UsageDisplayer.Refresh();
		}

		/// <summary>
		/// Included only in editor builds; it gathers visual (parked-based) and real
		/// (reservation-based) availability for the surface and the underground into one text.
		/// </summary>
		[Conditional("UNITY_EDITOR")]
		private void PrintSlotsInfo() {
			int surfaceAvailableVisual = SurfaceVisuallyAvailableSlotsCount;
			int surfaceAvailableReal = SurfaceAvailableSlotsCount;
			int surfaceSlotsCount = SurfaceSlotsCount;

			StringBuilder message = new StringBuilder();
			message.Append("[Surface Available] ");
			message.Append(" Visual: ");
			message.Append(surfaceAvailableVisual);
			message.Append("/");
			message.Append(surfaceSlotsCount);
			message.Append(" Real: ");
			message.Append(surfaceAvailableReal);
			message.Append("/");
			message.Append(surfaceSlotsCount);
			message.Append("\n");

			int undergroundAvailableVisual = UndergroundVisuallyAvailableSlotsCount;
			int undergroundAvailableReal = UndergroundAvailableSlotsCount;
			int undergroundSlotsCount = UndergroundSlotsCount;

			message.Append("[Underground Available] ");
			message.Append(" Visual: ");
			message.Append(undergroundAvailableVisual);
			message.Append("/");
			message.Append(undergroundSlotsCount);
			message.Append(" Real: ");
			message.Append(undergroundAvailableReal);
			message.Append("/");
			message.Append(undergroundSlotsCount);
		}

		/// <summary>
		/// Does a linear search over every slot of every lane, and logs an error and returns null
		/// when no slot carries that global index.
		/// </summary>
		public ParkingSlot GetSlot(int globalIndex) {
			foreach (ParkingLane lane in Lanes) {
				for (int u = 0; u < lane.SlotsCount; u++) {
					ParkingSlot slot = lane.GetSlot(u);
					if (slot.GlobalIndex == globalIndex) {
						return slot;
					}
				}
			}

			Debug.LogError("Unable to find slot with global index " + globalIndex);
			return null;
		}

		/// <returns>True if success, false otherwise.</returns>
		public bool ReserveSlot(ParkingSlot slot) {
			ParkingLane parentLane = FindParentLane(slot);
			if (parentLane == null) {
				return false;
			}
			parentLane.ReserveSlot(slot);
			_reservedPositions[slot.GlobalIndex] = true;
			return true;
		}

		/// <summary>
		/// Marks the slot as parked in both the lane and the array, then updates the label, which
		/// counts parked cars.
		/// </summary>
		public bool UseSlot(ParkingSlot slot) {
			ParkingLane parentLane = FindParentLane(slot);
			if (parentLane == null) {
				return false;
			}

			parentLane.UseSlot(slot);
			_usedPositions[slot.GlobalIndex] = true;

			UsageDisplayer.Refresh();
			return true;
		}

		/// <summary>
		/// Clears both flags in the lane and in the arrays, so the slot counts as free both for
		/// reservation and for display.
		/// </summary>
		public bool FreeSlot(ParkingSlot slot) {
			ParkingLane parentLane = FindParentLane(slot);
			if (parentLane == null) {
				return false;
			}

			parentLane.FreeSlot(slot);
			_usedPositions[slot.GlobalIndex] = false;
			_reservedPositions[slot.GlobalIndex] = false;
			UsageDisplayer.Refresh();
			return true;
		}

		/// <summary>
		/// Pushes saved flags into freshly created lanes: a used slot is reserved and parked, a
		/// reserved slot is only reserved, and any other slot is freed, so every slot ends up
		/// matching the arrays. Each slot's global index must fall within both arrays.
		/// </summary>
		public void SyncParkingSlotsUsage(bool[] reservedPositions, bool[] usedPositions, ParkingLane[] destination) {
			foreach (ParkingLane lane in destination) {
				for (int u = 0; u < lane.SlotsCount; u++) {
					ParkingSlot slot = lane.GetSlot(u);
					bool used = usedPositions[slot.GlobalIndex];
					bool reserved = reservedPositions[slot.GlobalIndex];
					if (used) {
						lane.ReserveSlot(slot);
						lane.UseSlot(slot);
					} else if (reserved) {
						lane.ReserveSlot(slot);
					} else {
						lane.FreeSlot(slot);
					}
				}
			}
		}

		/// <summary>
		/// Initialize keeps the lane's current flags, and this method only sets flags and never
		/// clears them; the lane ignores any index beyond its capacity.
		/// </summary>
		public void SyncParkingSlotsUsage(bool[] reserved, bool[] used, ParkingUndergroundLane destination) {
			destination.Initialize();
			for (int i = 0; i < reserved.Length; i++) {
				if (reserved[i]) {
					destination.ReserveSlot(i);
				}
			}
			for (int i = 0; i < used.Length; i++) {
				if (used[i]) {
					destination.UseSlot(i);
				}
			}
		}

		#region Helpers

		/// <summary>
		/// Caps the prefab level at nine, so 12 employees still load parking/parking_lvl_9;
		/// employees beyond nine enlarge the underground lane instead.
		/// </summary>
		protected override string GetVisualPrefab() {
			int level = Math.Min(_model.TotalEmployees, 9);
			return "parking/parking_lvl_" + level;
		}

		/// <summary>
		/// Linear search that returns null when the slot is in no lane, which the slot methods
		/// above treat as failure.
		/// </summary>
		public ParkingLane FindParentLane(ParkingSlot slot) {
			foreach (ParkingLane lane in Lanes) {
				if (lane.HasSlot(slot)) {
					return lane;
				}
			}

			return null;
		}

		/// <summary>
		/// Runs after a new prefab is loaded, and the order of steps matters. The visual model must
		/// be initialized before Lanes is read, and lanes are numbered before flags are synced by
		/// global index. The flag arrays are created only when null, so state from the previous
		/// prefab carries over.
		/// </summary>
		protected override void OnAfterVisualRefresh(Transform prefab) {
			_parkingVisualModel = prefab.GetComponent<ParkingVisualModel>();
			if (_parkingVisualModel == null) {
				Debug.LogError("parking " + GetVisualPrefab() + " has no ParkingVisualModel object!");
			}

			_parkingVisualModel.Initialize();

			int index = 0;
			foreach (ParkingLane lane in Lanes) {
				// Each lane receives the running count of slots before it, so lanes of 4 and 6
				// slots start at 0 and 4.
				lane.Initialize(index);
				index += lane.SlotsCount;
			}

			if (_usedPositions == null) {
				_usedPositions = new bool[MAX_PARKING_SLOTS];
			}
			if (_reservedPositions == null) {
				_reservedPositions = new bool[MAX_PARKING_SLOTS];
			}

			if (_undergroundReserved == null) {
				_undergroundReserved = new bool[MAX_PARKING_SLOTS];
			}
			if (_undergroundUsed == null) {
				_undergroundUsed = new bool[MAX_PARKING_SLOTS];
			}

			UsageDisplayer.Show(_parkingVisualModel);

			SyncParkingSlotsUsage(_reservedPositions, _usedPositions, Lanes);
			if (UndergroundLane != null) {
				SyncParkingSlotsUsage(_undergroundReserved, _undergroundUsed, UndergroundLane);
			}

			// Runs after the underground sync, so the employee-based capacity is applied last and
			// only the flags that fit are kept.
			RefreshUsage();

			// Created here because ResetRandomLaneGenerator clears it and GetRandomAvailableLane
			// reads it; cars are parked only after the slots and lanes are synced.
			_availableIndexes = new List<int>();
			ResetRandomLaneGenerator();
			_carSystem.ParkAllCars();
			VIPSystem.ForceParkVIPCars();
		}

		public ParkingLane GetLane(int index) {
			if (index < 0) {
				return null;
			}

			if (index >= Lanes.Length) {
				return null;
			}

			return Lanes[index];
		}

		private List<int> _availableIndexes;
		/// <summary>
		/// Draws lane indices without repetition from the set taken at the last reset, and rebuilds
		/// the set once every index has been drawn. Null means no lane had a free slot when the set
		/// was rebuilt, and a lane that has filled up since then can still be returned.
		/// </summary>
		public ParkingLane GetRandomAvailableLane() {
			if (_availableIndexes.Count < 1) {
				ResetRandomLaneGenerator();
			}

			if (_availableIndexes.Count < 1) {
				return null;
			}

			int index = UnityEngine.Random.Range(0, _availableIndexes.Count);
			ParkingLane lane = GetLane(_availableIndexes[index]);
			_availableIndexes.RemoveAt(index);
			return lane;
		}

		/// <summary>
		/// Collects the indices of lanes whose HasSlotAvailable is true at this moment.
		/// </summary>
		public void ResetRandomLaneGenerator() {
			_availableIndexes.Clear();
			for (int i = 0; i < Lanes.Length; i++) {
				if (Lanes[i].HasSlotAvailable) {
					_availableIndexes.Add(i);
				}
			}
		}

		/// <summary>
		/// Returns null when no lane is available; otherwise ParkingLane picks the slot within the
		/// chosen lane.
		/// </summary>
		public ParkingSlot GetRandomAvailableSlot() {
			ParkingLane lane = GetRandomAvailableLane();
			if (lane == null) {
				return null;
			}

			return lane.GetRandomAvailableSlot();
		}

		/// <summary>
		/// Converts the slot to its lane-local index and lets the lane build the path points.
		/// </summary>
		public Vector3[] CreatePathFromSlotToMarket(ParkingSlot slot) {
			if (slot == null) {
				Debug.LogError("NULL slot used whn trying to create path to slot.");
			}

			ParkingLane lane = FindParentLane(slot);
			int slotIndex = lane.IndexOf(slot);
			Vector3[] points = lane.CreatePathFromSlotToMarket(slotIndex);
			return points;
		}

		public Vector3[] CreatePathFromMarketToSlot(ParkingSlot slot) {
			ParkingLane lane = FindParentLane(slot);
			int slotIndex = lane.IndexOf(slot);
			Vector3[] points = lane.CreatePathFromMarketToSlot(slotIndex);
			return points;
		}

		/// <summary>
		/// Dropping the arrays makes the next OnAfterVisualRefresh start with all slots free
		/// instead of carrying flags over.
		/// </summary>
		public override void Reset() {
			base.Reset();
			_usedPositions = null;
			_reservedPositions = null;
			_undergroundReserved = null;
			_undergroundUsed = null;
		}

		/// <summary>
		/// Random.Range with integer bounds excludes the upper bound, so any container can be
		/// picked; the path is that container's child points.
		/// </summary>
		public Transform[] SelectRandomOnFootExitPath() {
			int random = UnityEngine.Random.Range(0, _parkingVisualModel.OnFootExitPathContainers.Length);
			return _parkingVisualModel.OnFootExitPathContainers[random].GetAllChildPoints();
		}

		public Transform[] SelectRandomOnFootEntryPath() {
			return _parkingVisualModel.OnFootEntryPathContainer.GetAllChildPoints();
		}

		#endregion

		#region UnderGround Parking

		private int TotalUndergroundSlotsCount {
			get {
				return _parkingVisualModel.UndergroundSlotsCount;
			}
		}

		private int UndergroundAvailableSlots {
			get {
				if (UndergroundLane == null) {
					return 0;
				}

				return UndergroundLane.AvailableSlotsCount;
			}
		}

		private int UndergroundVisuallyAvailableSlots {
			get {
				if (UndergroundLane == null) {
					return 0;
				}

				return UndergroundLane.VisuallyAvailableSlotsCount;
			}
		}

		/// <summary>
		/// Bounds are checked against the 256-entry array, not the lane's capacity, so an index
		/// past the capacity is recorded here but ignored by the lane.
		/// </summary>
		public bool ReserveUndergroundSlot(int slotIndex) {
			if (slotIndex < 0 || slotIndex >= _undergroundReserved.Length) {
				Debug.LogError("#Parking# Trying to reserve underground slot " + slotIndex + " but that's out of bounds.");
				return false;
			}
			_undergroundReserved[slotIndex] = true;
			UndergroundLane.ReserveSlot(slotIndex);
			return true;
		}

		/// <summary>
		/// Sets only the parked flag, like ParkingUndergroundLane.UseSlot, then updates the label.
		/// </summary>
		public bool UseUndergroundSlot(int slotIndex) {
			if (slotIndex < 0 || slotIndex >= _undergroundUsed.Length) {
				Debug.LogError("#Parking# Trying to use underground slot " + slotIndex + " but that's out of bounds.");
				return false;
			}

			_undergroundUsed[slotIndex] = true;
			UndergroundLane.UseSlot(slotIndex);
			UsageDisplayer.Refresh();
			return true;
		}

		public bool FreeUndergroundSlot(int slotIndex) {
			if (slotIndex < 0
				|| slotIndex >= _undergroundReserved.Length
				|| slotIndex >= _undergroundUsed.Length) {
				Debug.LogError("#Parking# Trying to free underground slot " + slotIndex + " but that's out of bounds.");
				return false;
			}

			_undergroundReserved[slotIndex] = false;
			_undergroundUsed[slotIndex] = false;
			UndergroundLane.FreeSlot(slotIndex);

			UsageDisplayer.Refresh();
			return true;
		}

		/// <summary>
		/// Based on reservations, so it turns false as soon as every underground slot is reserved,
		/// even if some of those slots are still empty.
		/// </summary>
		public bool HasUndergroundSlot {
			get {
				if (UndergroundLane == null) {
					return false;
				}

				return UndergroundLane.HasSlotAvailable;
			}
		}

		/// <summary>
		/// The first walkway point, or Vector3.zero when there is no underground lane or its
		/// walkway is empty.
		/// </summary>
		public Vector3 UndergroundAccessPoint {
			get {
				if (UndergroundLane == null) {
					return Vector3.zero;
				}

				if (UndergroundLane.Walkway.Length < 1) {
					return Vector3.zero;
				}

				return UndergroundLane.Walkway[0].position;
			}
		}

		public int QueueSlotsCount {
			get {
				return _parkingVisualModel.QueueSlotsCount;
			}
		}

		public int AvailableQueueSlotsCount {
			get {
				return _parkingVisualModel.AvailableQueueSlotsCount;
			}
		}

		/// <summary>
		/// Returns false without touching any slot when the index is outside the queue.
		/// </summary>
		public bool UseQueueSlot(int queueSlotIndex, CarMovementView car) {
			if (queueSlotIndex < 0) {
				return false;
			}
			if (queueSlotIndex >= QueueSlotsCount) {
				return false;
			}
			QueueSlots[queueSlotIndex].Use(car);
			return true;
		}

		public bool IsQueueSlotAvailable(int queueSlotIndex) {
			if (queueSlotIndex < 0) {
				return false;
			}
			if (queueSlotIndex >= QueueSlotsCount) {
				return false;
			}
			return !QueueSlots[queueSlotIndex].IsUsed;
		}

		public bool FreeQueueSlot(int queueSlotIndex) {
			if (queueSlotIndex < 0) {
				return false;
			}
			if (queueSlotIndex >= QueueSlotsCount) {
				return false;
			}
			QueueSlots[queueSlotIndex].Free();
			return true;
		}

		public ParkingQueueSlot GetQueueSlot(int index) {
			if (index < 0) {
				return null;
			}
			if (index >= QueueSlotsCount) {
				return null;
			}
			return QueueSlots[index];
		}

		/// <summary>
		/// Looks for the last used slot, then returns the next free slot
		/// </summary>
		public int GetFirstAvailableQueueSlotIndex() {
			// assume first slot as used
			int lastUsed = 0;
			// Finds the highest used index, so free gaps before it are never returned: with used
			// flags [true, false, true, false], lastUsed is 2 and the result is 3.
			for (int i = 0; i < QueueSlotsCount; i++) {
				if (QueueSlots[i].IsUsed) {
					lastUsed = i;
				}
			}

			// The search starts at lastUsed, so when no slot is used it begins at 0; -1 means
			// every slot from lastUsed onward is used.
			for (int i = lastUsed; i < QueueSlotsCount; i++) {
				if (!QueueSlots[i].IsUsed) {
					return i;
				}
			}

			return -1;
		}

		#endregion


		/// <summary>
		/// Size of all four flag arrays; surface global indices and underground indices must stay
		/// below it.
		/// </summary>
		private readonly int MAX_PARKING_SLOTS = 256;
	}
}
