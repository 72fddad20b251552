/*
 * Offers the checkouts booster when customers pile up. CanBoost needs the boost delay to have
 * passed and the shared checkout queue to exceed three people per built checkout. Boosting starts
 * a timed boost of BoostDuration on every built checkout's controller.
 */
using System.Collections.Generic;
using Zaltanix.Core.Analytics;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.Messaging;
using zaltanix.corebase;

namespace Zaltanix.IdleMarket.Boosters.Checkouts
{
	public class CheckoutsBoosterSystem : GeneratorBoosterBaseSystem
	{
		public override bool CanBoost
		{
			get
			{
				// Checked first, so the zone scan is skipped while still cooling down.
				if (ElapsedTimeSinceLastBoost < DelayBetweenBoosts)
					return false;

				var result = false;
				var marketModel = MarketSystem.GetModel();

				var checkoutsCount = 0;
				foreach (var generator in marketModel.zones.Values)
				{
					if (generator.isCheckout && generator.IsBuilt)
						checkoutsCount++;
				}

				// Strictly greater: with 2 built checkouts, a queue of 6 gives false and 7 gives
				// true. With no built checkouts, any queued customer is enough.
				if (marketModel.queueCheckout.Count > checkoutsCount * 3)
					result = true;

				return result;
			}
		}

		public override BoosterType BoosterType => BoosterType.Checkouts;

		public CheckoutsBoosterSystem
		(
			IGameStaticModel staticModel,
			MarketSystem marketSystem,
			IMessageBus messageBus,
			IAnalyticsProvider analytics
		) : base(staticModel, marketSystem, messageBus, analytics)
		{ }

		protected override void BoostImplementation(IEnumerable<GeneratorModel> zones)
		{
			var marketModel = MarketSystem.GetModel();
			// Boosts every built checkout in the market model.
			foreach (var zone in marketModel.zones.Values)
			{
				if (zone.IsBuilt && zone.isCheckout)
				{
					var controller = MarketSystem.FindController(zone.id);
					controller.StartBoost(BoostDuration);
				}
			}
		}
	}
}
