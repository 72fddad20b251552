/*
 * Gives PlayMaker market actions an injected GameplaySystem and adds an action that raises money
 * to a floor and then finishes.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace Zaltanix.IdleMarket.Market
{
	[ActionCategory("Zaltanix/Market")]
	public abstract class MarketAction : FsmStateAction
	{
		[Inject]
		protected GameplaySystem GameplaySystem { get; private set; }
	}
    
	public class EnsureMinimumMoney : MarketAction
	{
		public FsmInt Money;

		public override void OnEnter()
		{
			var currentMoney = GameplaySystem.MarketSystem.GetMoney();

			// With Money 500 and 320 held, 180 is added; holding 600 gives -100, so nothing is
			// taken away.
			var missingMoney = Money.Value - currentMoney;
			if (missingMoney > 0)
			{
				GameplaySystem.MarketSystem.AddMoneyAmount(missingMoney);
			}

			Finish();
		}
	}
}
