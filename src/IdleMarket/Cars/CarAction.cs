/*
 * Base for PlayMaker car-category state actions that hands subclasses the market and car systems
 * through Zenject property injection.
 */
using Zaltanix.IdleMarket.Market;
using HutongGames.PlayMaker;
using Zenject;

namespace Zaltanix.IdleMarket.Cars
{
    [ActionCategory("Zaltanix/Car")]
    public abstract class CarAction : FsmStateAction
    {
        [Inject]
        protected MarketSystem MarketSystem { get; private set; }

        [Inject]
        protected CarSystem CarSystem { get; private set; }
    }
}
