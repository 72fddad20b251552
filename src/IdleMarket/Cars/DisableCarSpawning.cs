/*
 * PlayMaker action that turns off car spawning in the market, then finishes at once.
 */
namespace Zaltanix.IdleMarket.Cars
{
    public class DisableCarSpawning : CarAction
    {
        public override void OnEnter()
        {
            MarketSystem.DisableCarSpawn();
            Finish();
        }
    }
}
