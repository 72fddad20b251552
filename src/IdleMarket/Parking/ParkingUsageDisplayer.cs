/*
 * Shows on a text label how many parking slots currently hold no parked car, adding the
 * underground lane's count to the surface count when the model has an underground lane.
 */
using TMPro;
using UnityEngine;
using Zaltanix.IdleMarket.UI;

namespace Zaltanix.IdleMarket.Parking {
    public class ParkingUsageDisplayer : DisplayerBase<ParkingVisualModel> {
        [SerializeField]
        private TextMeshPro _label;

        public int Counter { get; private set; }

        protected override void ShowInternal(ParkingVisualModel element) {

        }

        public override void Refresh() {
            int availableSlotsCount = model.SurfaceVisuallyAvailableSlots;
            if (model.UndergroundParking != null) {
                int availableUndergroundSlotsCount = model.UndergroundVisuallyAvailableSlotsCount;
                availableSlotsCount += availableUndergroundSlotsCount;
            }

            // N0 formats the number with the current culture's group separators and no decimals.
            _label.text = availableSlotsCount.ToString("N0");
        }
    }
}
