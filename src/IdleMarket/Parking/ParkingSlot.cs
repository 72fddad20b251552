using UnityEngine;

namespace Zaltanix.IdleMarket.Parking
{
    /// <summary>
    /// A surface parking place: the car stands on this transform; its group gets out at the man point.
    /// </summary>
    public class ParkingSlot : MonoBehaviour
    {
        [SerializeField] private Transform _manPoint;

        /// <summary>Unique over all surface lanes, given by ParkingLane.Initialize.</summary>
        public int GlobalIndex { get; set; }

        public Vector3 ManPosition => (_manPoint != null ? _manPoint : transform).position;
    }
}
