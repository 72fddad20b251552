/*
 * Runs one generator booster through three states: waiting, offered, and active. While an offer is
 * shown, its show_time counts down and it is dismissed when the time runs out; while active, the
 * boost time counts down and a finished event is sent at the end. Boost and Dismiss both go
 * through PrepareForNextBoost, which clears the offer, resets the elapsed time and draws a new
 * delay. Subclasses supply CanBoost, BoosterType and what boosting does to the zones.
 * MakeAvailable does not check CanBecomeAvailable itself, so the caller must check it first.
 */
using System.Collections.Generic;
using Zaltanix.Core.Analytics;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.Messaging;
using zaltanix.corebase;

namespace Zaltanix.IdleMarket.Boosters
{
	/// <summary>
	/// The generators' counterpart of BusBoosterSystem: after a random delay a boost may be
	/// offered for show_time seconds; a watched video boosts the zones for the reward's seconds.
	/// </summary>
	public abstract class GeneratorBoosterBaseSystem
	{
		protected readonly MarketGameStaticModel StaticModel;
		protected readonly MarketSystem MarketSystem;
		protected readonly IMessageBus MessageBus;
		protected readonly IAnalyticsProvider Analytics;

		private readonly BoosterStaticModel _boosterStaticModel;

		public abstract bool CanBoost { get; }
		public abstract BoosterType BoosterType { get; }

		public float ElapsedTimeSinceLastBoost { get; private set; }
		public float DelayBetweenBoosts { get; private set; }
		public float BoosterAvailableRemainingTime { get; private set; }
		public float BoostDuration { get; private set; }
		public float BoostRemainingTime { get; private set; }
		public bool IsBoosterAvailable { get; private set; }
		public bool IsBoosterActive { get; private set; }
		public bool CanBecomeAvailable => CanBoost && !IsBoosterAvailable && !IsBoosterActive;

		private string Key => BoosterType.ToString().ToUpper();

		protected GeneratorBoosterBaseSystem
		(
			IGameStaticModel staticModel,
			MarketSystem marketSystem,
			IMessageBus messageBus,
			IAnalyticsProvider analytics
		)
		{
			// The static model must be a MarketGameStaticModel; otherwise the cast gives null and
			// the GetBooster call below throws.
			StaticModel = staticModel as MarketGameStaticModel;
			MarketSystem = marketSystem;
			MessageBus = messageBus;
			Analytics = analytics;

			// The key is the upper-cased type name, for example CHECKOUTS for Checkouts.
			_boosterStaticModel = StaticModel.GetBooster(Key);
			ElapsedTimeSinceLastBoost = 0;
			// The first delay is min_delay; each later delay is drawn at random by
			// PrepareForNextBoost.
			DelayBetweenBoosts = _boosterStaticModel.min_delay;
		}

		protected abstract void BoostImplementation(IEnumerable<GeneratorModel> zones);

		public void Tick(float deltaTime)
		{
			// While a boost is active, the elapsed time does not grow and no offer is counted
			// down.
			if (IsBoosterActive)
			{
				BoostRemainingTime -= deltaTime;
				if (BoostRemainingTime <= 0)
				{
					// The flag is cleared before the event is sent, so the finished event is sent
					// once per boost.
					IsBoosterActive = false;
					MessageBus.Notify(new BoosterFinishedEvent(BoosterType));
				}
				return;
			}

			ElapsedTimeSinceLastBoost += deltaTime;

			if (IsBoosterAvailable)
			{
				BoosterAvailableRemainingTime -= deltaTime;
				// Dismiss also sends BoosterDismissedEvent, so listeners hear about the timeout
				// just as they hear about a declined offer.
				if (BoosterAvailableRemainingTime <= 0)
					Dismiss();
			}
		}

		/// <summary>
		/// The boost duration in seconds.
		/// </summary>
		public int CalculateRandomRewardAmount()
		{
			// The integer overload of Random.Range excludes its maximum, so min 30 and max 60 give
			// a value from 30 to 59.
			return UnityEngine.Random.Range(_boosterStaticModel.min_value, _boosterStaticModel.max_value);
		}

		public void MakeAvailable()
		{
			IsBoosterAvailable = true;
			BoosterAvailableRemainingTime = _boosterStaticModel.show_time;
			SendDesignEvent("Shown");
		}

		public void Boost(int duration)
		{
			IsBoosterActive = true;
			BoostDuration = duration;
			BoostRemainingTime = duration;
			// Called before the zones are boosted, so the offer is already cleared and the next
			// delay is drawn.
			PrepareForNextBoost();

			BoostImplementation(MarketSystem.GetModel().zones.Values);

			MessageBus.Notify(new BoosterStartedEvent(BoosterType));
			SendDesignEvent("Video Watched");
		}

		public void Dismiss()
		{
			PrepareForNextBoost();
			MessageBus.Notify(new BoosterDismissedEvent(BoosterType));
			SendDesignEvent("Dismissed");
		}

		private void PrepareForNextBoost()
		{
			IsBoosterAvailable = false;
			ElapsedTimeSinceLastBoost = 0;
			// The float overload of Random.Range includes both of its bounds.
			DelayBetweenBoosts = UnityEngine.Random.Range(_boosterStaticModel.min_delay, _boosterStaticModel.max_delay);
		}

		private void SendDesignEvent(string eventName)
		{
			// The event's path is "Boosters" then the key, for example Boosters / BUS with the
			// name Dismissed.
			Analytics.SendEvent(new DesignEvent(eventName, null, new string[] { "Boosters", Key }));
		}
	}
}
