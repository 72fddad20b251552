using Zaltanix.IdleMarket.People;

namespace Zaltanix.IdleMarket.VIP
{
    /// <summary>
    /// View of a VIP group: it appears at the parking's VIP client point, beside the VIP car.
    /// </summary>
    public class PeopleVIPView : PeopleView
    {
        public override void SpawnPerson()
        {
            if (_groupContainer.gameObject.activeSelf)
                return;

            SpawnAt(_marketSystem.parkingController.VipClientPosition);
        }
    }
}
