using Zaltanix.IdleMarket.Cars;
using UnityEngine;

namespace Zaltanix.IdleMarket.VIP
{
    /// <summary>
    /// A VIP car: it parks on the VIP point and glows (child "Glow") until it is tapped.
    /// </summary>
    public class CarVIPView : CarView
    {
        public override bool EnterParking()
        {
            transform.Find("Glow").gameObject.SetActive(true);
            _model.TravelPhase = CarMovementView.Phase.GoingToParking;
            _movement.Drive(Parking.CreatePathToVIPPoint(), FinishParking);
            return true;
        }

        public void HideGlow()
        {
            transform.Find("Glow").gameObject.SetActive(false);
        }

        protected override Transform GetParkPoint()
        {
            return Parking.VipParkingPoint;
        }

        protected override Vector3[] CreatePathOut()
        {
            return Parking.CreatePathFromVIPPoint();
        }
    }
}
