/*
 * PlayMaker action that turns on car spawning in the market, then finishes at once.
 */
namespace Zaltanix.IdleMarket.Cars
{
    public class EnableCarSpawning : CarAction
    {
        public override void OnEnter()
        {
            MarketSystem.EnableCarSpawn();
            Finish();
        }
    }
}
