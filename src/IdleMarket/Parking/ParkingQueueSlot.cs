using Zaltanix.IdleMarket.Cars;
using UnityEngine;

namespace Zaltanix.IdleMarket.Parking
{
    /// <summary>
    /// A waiting spot at the parking entrance, held by one car at a time.
    /// </summary>
    public class ParkingQueueSlot : MonoBehaviour
    {
        public int Index { get; set; }
        public bool IsUsed { get; private set; }
        private CarMovementView _car;

        public void Use(CarMovementView car)
        {
            _car = car;
            IsUsed = true;
        }

        public void Free()
        {
            _car = null;
            IsUsed = false;
        }
    }
}
