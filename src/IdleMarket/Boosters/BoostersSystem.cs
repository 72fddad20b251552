using System.Collections.Generic;
using Zaltanix.IdleMarket.Boosters.Bus;
using Zaltanix.IdleMarket.Boosters.Checkouts;
using Zaltanix.IdleMarket.Tutorial;
using Zaltanix.IdleMarket.UI;
using zaltanix.video;
using Zaltanix.IdleMarket.UI.Popups;
using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.IdleMarket.Boosters
{
	/// <summary>
	/// Fronts the booster systems: ticks them, offers one booster at a time through
	/// WatchVideoForBoosterPopup when it can be offered, and applies or dismisses the offer; an offer
	/// that runs out while ticking takes its popup with it (the popup hides itself when it dismisses one).
	/// </summary>
	public class BoostersSystem
	{
		private readonly BusBoosterSystem _busBoosterSystem;
		private readonly List<GeneratorBoosterBaseSystem> _generatorBoosterSystems;
		private readonly UISystem _uiSystem;
		private readonly VideoAdSystem _videoAdSystem;
		private readonly TutorialSystem _tutorialSystem;
		private bool _isTicking;

		public BoostersSystem(DiContainer container, UISystem uiSystem, VideoAdSystem videoAdSystem, TutorialSystem tutorialSystem, IMessageBus messageBus)
		{
			_uiSystem = uiSystem;
			_videoAdSystem = videoAdSystem;
			_tutorialSystem = tutorialSystem;

			// Their constructors take injected arguments, so the container builds them.
			_busBoosterSystem = container.Instantiate<BusBoosterSystem>();
			_generatorBoosterSystems = new List<GeneratorBoosterBaseSystem>
			{
				container.Instantiate<CheckoutsBoosterSystem>()
			};
			messageBus.Subscribe<BoosterDismissedEvent>(OnBoosterDismissed);
		}

		private bool IsAnyBoosterBusy
		{
			get
			{
				if (_busBoosterSystem.IsBoosterAvailable || _busBoosterSystem.IsBoosterActive)
					return true;

				foreach (var system in _generatorBoosterSystems)
				{
					if (system.IsBoosterAvailable || system.IsBoosterActive)
						return true;
				}
				return false;
			}
		}

		public void Tick(float deltaTime)
		{
			_isTicking = true;
			_busBoosterSystem.Tick(deltaTime);
			foreach (var system in _generatorBoosterSystems)
				system.Tick(deltaTime);
			_isTicking = false;

			if (IsAnyBoosterBusy || _tutorialSystem.IsAnyTutorialRunning)
				return;

			if (_busBoosterSystem.CanBecomeAvailable)
			{
				_busBoosterSystem.MakeAvailable();
				_uiSystem.Popups.ShowWatchVideoForBoosterPopup(BoosterType.Bus);
				return;
			}

			foreach (var system in _generatorBoosterSystems)
			{
				if (system.CanBecomeAvailable)
				{
					system.MakeAvailable();
					_uiSystem.Popups.ShowWatchVideoForBoosterPopup(system.BoosterType);
					return;
				}
			}
		}

		/// <summary>
		/// The number of clients for the bus; the boost's seconds for the others.
		/// </summary>
		public int CalculateRandomRewardAmount(BoosterType type)
		{
			if (type == BoosterType.Bus)
				return _busBoosterSystem.CalculateRandomRewardAmount();

			return Find(type).CalculateRandomRewardAmount();
		}

		/// <summary>
		/// Plays the rewarded video; when it is watched the bus brings amount clients or the
		/// boost runs amount seconds, otherwise the offer is dismissed.
		/// </summary>
		public void WatchVideoForBooster(BoosterType type, int amount)
		{
			_videoAdSystem.ShowVideo(type.ToString().ToUpper(), success =>
			{
				if (!success)
				{
					DismissBooster(type);
					return;
				}

				if (type == BoosterType.Bus)
					_busBoosterSystem.SpawnBus(amount);
				else
					Find(type).Boost(amount);
			});
		}

		public void DismissBooster(BoosterType type)
		{
			if (type == BoosterType.Bus)
				_busBoosterSystem.Dismiss();
			else
				Find(type).Dismiss();
		}

		private void OnBoosterDismissed(IMessageBusEvent eventData)
		{
			if (_isTicking && _uiSystem.Popups.CurrentPopup is WatchVideoForBoosterPopup)
				_uiSystem.Popups.HideCurrentPopup();
		}

		private GeneratorBoosterBaseSystem Find(BoosterType type)
		{
			return _generatorBoosterSystems.Find(system => system.BoosterType == type);
		}
	}
}
