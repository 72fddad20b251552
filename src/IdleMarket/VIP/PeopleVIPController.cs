using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.People;

namespace Zaltanix.IdleMarket.VIP
{
    /// <summary>
    /// A VIP group. It rides in its VIP car; SpawnClient (used by the obsolete VIP walk) sends it along
    /// the VIP path of the market.
    /// </summary>
    public class PeopleVIPController : PeopleController
    {
        public PeopleVIPController(MarketSystem marketSystem, PeopleModel model, PeopleView view, PeopleSystem peopleSystem, VIPSystem vipSystem)
            : base(marketSystem, model, view, peopleSystem, vipSystem)
        {
        }

        public void SpawnClient()
        {
            EnterStatus(PeopleModel.eStatus.VIP_PATH);
        }
    }
}
