/*
 * Collects the parts of one parking prefab: points and paths assigned in the inspector, plus the
 * lanes, queue slots and optional underground lane found among its children when Initialize runs.
 * The count properties sum lane figures on demand. Reservation-based figures show how many slots
 * can still be handed out, and parked-based figures are used for display; underground figures are
 * zero when the prefab has no underground lane. Initialize must run before any count property is
 * read, because Lanes and QueueSlots are null until then.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Zaltanix.IdleMarket.Parking {
    public class ParkingVisualModel : MonoBehaviour {
        [TabGroup("Entry")]
        public Transform CarSpawnPoint;
        [TabGroup("Entry")]
        public Transform[] EntryPath;

        [TabGroup("Exit")]
        public Transform CarDespawnPoint;
        [TabGroup("Exit")]
        public Transform[] ExitPath;

        [TabGroup("Bus")]
        public Transform BusPoint;
        /// <summary>
        /// Its child points form the walking path from the bus; OnFootExitPathContainers holds
        /// alternative paths that ParkingView picks from at random.
        /// </summary>
        [TabGroup("Bus")]
        public Transform OnFootEntryPathContainer;
        [TabGroup("Bus")]
        public Transform[] OnFootExitPathContainers;

        [TabGroup("VIP")]
        public Transform VipPoint;

        [TabGroup("VIP")]
        public Transform VipClientPoint;

        [TabGroup("Others")]
        public ParkingUsageDisplayer UsageDisplayer;

        public ParkingLane[] Lanes { get; private set; }

        public ParkingQueueSlot[] QueueSlots { get; private set; }

        public ParkingUndergroundLane UndergroundParking { get; private set; }

        public int SurfaceSlotsCount {
            get {
                int count = 0;
                for (int i = 0; i < Lanes.Length; i++) {
                    count += Lanes[i].SlotsCount;
                }

                return count;
            }
        }

        /// <summary>
        /// Sums each lane's AvailableSlotsCount, which counts reservations;
        /// SurfaceVisuallyAvailableSlots below sums the parked-based figure instead.
        /// </summary>
        public int SurfaceAvailableSlots {
            get {
                int count = 0;
                for (int i = 0; i < Lanes.Length; i++) {
                    count += Lanes[i].AvailableSlotsCount;
                }

                return count;
            }
        }

        public int SurfaceVisuallyAvailableSlots {
            get {
                int count = 0;
                for (int i = 0; i < Lanes.Length; i++) {
                    count += Lanes[i].VisuallyAvailableSlotsCount;
                }

                return count;
            }
        }

        public int UndergroundSlotsCount {
            get {
                if (UndergroundParking == null) {
                    return 0;
                }

                return UndergroundParking.TotalSlotsCount;
            }
        }

        public int UndergroundAvailableSlotsCount {
            get {
                if (UndergroundParking == null) {
                    return 0;
                }

                return UndergroundParking.AvailableSlotsCount;
            }
        }

        public int UndergroundVisuallyAvailableSlotsCount {
            get {
                if (UndergroundParking == null) {
                    return 0;
                }

                return UndergroundParking.VisuallyAvailableSlotsCount;
            }
        }

        public int UsedUndergroundSlotsCount {
            get {
                if (UndergroundParking == null) {
                    return 0;
                }

                return UndergroundParking.UsedSlotsCount;
            }
        }

        public int QueueSlotsCount { get { return QueueSlots.Length; } }

        /// <summary>
        /// Counts the queue slots whose IsUsed is false, wherever they sit in the array.
        /// </summary>
        public int AvailableQueueSlotsCount {
            get {
                int count = 0;
                foreach (ParkingQueueSlot slot in QueueSlots) {
                    if (!slot.IsUsed) {
                        count++;
                    }
                }
                
                return count;
            }
        }

        /// <summary>
        /// Adds the surface and underground reservation-based counts; with no underground lane it
        /// equals SurfaceAvailableSlots.
        /// </summary>
        public int TotalAvailableSlots {
            get {
                return SurfaceAvailableSlots + UndergroundAvailableSlotsCount;
            }
        }

        public int TotalSlots {
            get {
                return SurfaceSlotsCount + UndergroundSlotsCount;
            }
        }

        /// <summary>
        /// Gathers components with Unity's child searches, which include this object itself and
        /// skip inactive children; calling it again replaces the arrays with the results of a fresh
        /// search.
        /// </summary>
        public void Initialize() {
            Debug.Log("#Parking# Initializing parking visuals.");
            Lanes = GetComponentsInChildren<ParkingLane>();
            QueueSlots = GetComponentsInChildren<ParkingQueueSlot>();
            // Takes only the first underground lane found.
            UndergroundParking = GetComponentInChildren<ParkingUndergroundLane>();

            if (UndergroundParking != null) {
                Debug.Log("#Parking# Underground parking found.");
                UndergroundParking.Initialize();
            } else {
                Debug.Log("#Parking# Underground parking not found for this parking level");
            }

            // Queue slot indices follow the order of the child search, so reordering the children
            // in the prefab renumbers the slots.
            for (int i = 0; i < QueueSlots.Length; i++) {
                QueueSlots[i].Index = i;
            }
        }
    }
}
