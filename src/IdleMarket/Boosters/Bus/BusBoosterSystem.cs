/*
 * Schedules and runs the bus booster. Tick accumulates time since the last bus. CanSpawnBus turns
 * true once the randomized delay has passed and some built checkout has a short queue.
 * MakeAvailable then offers the booster for show_time seconds, and Tick dismisses the offer when
 * that runs out. SpawnBus starts a bus whose controller, model and pooled view are kept in Buses
 * by id. While it runs, Tick is frozen until the controller reports that the bus left the map.
 * Each outcome is reported as a DesignEvent and a booster message on the bus.
 */
using System;
using System.Collections.Generic;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.Messaging;
using UnityEngine;
using Zenject;
using zaltanix.corebase;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Audio;

namespace Zaltanix.IdleMarket.Boosters.Bus
{
	public class BusBoosterSystem : IDisposable
	{
		protected readonly MarketGameStaticModel StaticModel;
		protected readonly MarketSystem MarketSystem;
		protected readonly IMessageBus MessageBus;
		protected readonly Dictionary<string, Bus> Buses;
		protected readonly GameObjectPool Pool;
		protected readonly IAnalyticsProvider Analytics;

		private readonly BoosterStaticModel BoosterStaticModel;

		private AudioSystem _audioSystem;
		public float ElapsedTimeSinceLastSpawn { get; private set; }

		public float BoosterAvailableRemainingTime { get; private set; }

		/// <summary>
		/// Goes negative once the delay has passed and no bus has been spawned or dismissed yet.
		/// </summary>
		public float TimeForNextBus => DelayBetweenBuses - ElapsedTimeSinceLastSpawn;

		public bool CanSpawnBus
		{
			get
			{
				var valid = false;
				// One built checkout with fewer than 4 people queued is enough; the loop does not
				// stop early, but the result is the same.
				foreach (var zone in MarketSystem.GetModel().zones.Values)
				{
					if (zone.isCheckout && zone.IsBuilt && zone.queueCheckout.Count < 4)
						valid = true;
				}

				if (!valid)
					return false;

				if (ElapsedTimeSinceLastSpawn < DelayBetweenBuses)
					return false;

				return true;
			}
		}

		private int _busesCount;

		public float DelayBetweenBuses { get; private set; }
		public bool IsBoosterAvailable { get; private set; }
		/// <summary>
		/// True when a bus could spawn but no offer is currently shown.
		/// </summary>
		public bool CanBecomeAvailable => CanSpawnBus && !IsBoosterAvailable;
		public bool IsBoosterActive { get; private set; }

		public BusBoosterSystem
		(
			IGameStaticModel staticModel,
			MarketSystem marketSystem,
			[Inject(Id = "gameplay")]
			GameObjectPool pool,
			IMessageBus messageBus,
			IAnalyticsProvider analytics,
			AudioSystem audioSystem
		)
		{
			StaticModel = staticModel as MarketGameStaticModel;
			MarketSystem = marketSystem;
			Analytics = analytics;
			Pool = pool;
			MessageBus = messageBus;
			_audioSystem = audioSystem;

			Buses = new Dictionary<string, BusBoosterSystem.Bus>();
			BoosterStaticModel = StaticModel.GetBooster("BUS");
			_busesCount = 0;
			ElapsedTimeSinceLastSpawn = 0;
			DelayBetweenBuses = BoosterStaticModel.min_delay;
		}

		/// <summary>
		/// While a bus is active nothing advances. Otherwise both timers move; for example, with
		/// show_time 10 and frames of 0.5 s, the offer is dismissed on the 20th tick.
		/// </summary>
		public void Tick(float deltaTime)
		{
			if (IsBoosterActive) return;
			ElapsedTimeSinceLastSpawn += deltaTime;

			if (IsBoosterAvailable)
			{
				BoosterAvailableRemainingTime -= deltaTime;
				if (BoosterAvailableRemainingTime <= 0)
					Dismiss();
			}
		}

		public int CalculateRandomRewardAmount()
		{
			return UnityEngine.Random.Range(BoosterStaticModel.min_value, BoosterStaticModel.max_value);
		}

		public void MakeAvailable()
		{
			IsBoosterAvailable = true;
			BoosterAvailableRemainingTime = BoosterStaticModel.show_time;

			DesignEvent designEvent = new DesignEvent("Shown", null, new string[] { "Boosters", "BUS" });
			Analytics.SendEvent(designEvent);
		}

		/// <summary>
		/// Resets the timers before creating the bus, so the next delay starts counting from zero.
		/// IsBoosterActive stays true until OnBusLeavesMap, and that pauses Tick for the whole
		/// trip.
		/// </summary>
		public void SpawnBus(int clientsCount)
		{
			IsBoosterActive = true;
			PrepareForNextBoost();

			BusBoosterController controller = Create(clientsCount);
			// This callback is the only path that clears IsBoosterActive.
			controller.OnLeavesMap = OnBusLeavesMap;
			controller.GoToMarket();

			MessageBus.Notify(new BoosterStartedEvent(BoosterType.Bus));

			DesignEvent designEvent = new DesignEvent("Video Watched", null, new string[] { "Boosters", "BUS" });
			Analytics.SendEvent(designEvent);
		}

		public void Dismiss()
		{
			PrepareForNextBoost();

			MessageBus.Notify(new BoosterDismissedEvent(BoosterType.Bus));

			DesignEvent designEvent = new DesignEvent("Dismissed", null, new string[] { "Boosters", "BUS" });
			Analytics.SendEvent(designEvent);
		}

		/// <summary>
		/// Used by both spawning and dismissing. The first delay is min_delay, set in the
		/// constructor; every later one is drawn between min_delay and max_delay. The offer
		/// countdown is refilled to show_time.
		/// </summary>
		private void PrepareForNextBoost()
		{
			BoosterAvailableRemainingTime = BoosterStaticModel.show_time;

			IsBoosterAvailable = false;
			ElapsedTimeSinceLastSpawn = 0;
			DelayBetweenBuses = UnityEngine.Random.Range
			(
				BoosterStaticModel.min_delay,
				BoosterStaticModel.max_delay
			);
		}

		private BusBoosterController Create(int clientsCount)
		{
			var id = GenerateUniqueId();
			var bus = new Bus();

			// The controller must be bound to its model and view before GoToMarket runs.
			bus.Controller = CreateController();
			bus.Model = CreateModel(id, clientsCount);
			bus.View = CreateView();
			bus.Controller.BindTo(bus.Model, bus.View);

			Buses.Add(bus.Model.Id, bus);
			return bus.Controller;
		}

		/// <summary>
		/// Ids run BUS_0, BUS_1 and so on. The counter is never reset, so ids stay distinct for
		/// this system's lifetime.
		/// </summary>
		private string GenerateUniqueId()
		{
			var id = "BUS_" + _busesCount;
			_busesCount++;

			return id;
		}

		private BusBoosterController CreateController()
		{
			return new BusBoosterController(this, _audioSystem);
		}

		private BusBoosterModel CreateModel(string id, int clientsCount)
		{
			return new BusBoosterModel(id, clientsCount);
		}

		private BusBoosterView CreateView()
		{
			var view = Pool.Provide<BusBoosterView>("BusBoosterView");
			// A pooled view is moved to the parking spawn point so the entry path starts from
			// there.
			view.transform.position = MarketSystem.parkingController.CarSpawnPoint;

			return view;
		}

		public BusBoosterController FindController(string id)
		{
			var controller = FindBus(id).Controller;

			return controller;
		}

		public BusBoosterModel FindModel(string id)
		{
			var model = FindBus(id).Model;

			return model;
		}

		public BusBoosterView FindView(string id)
		{
			var view = FindBus(id).View;

			return view;
		}

		/// <summary>
		/// When the id is unknown, this logs a warning and returns a default Bus whose Controller,
		/// View and Model are null.
		/// </summary>
		private Bus FindBus(string id)
		{
			bool busFounded = Buses.TryGetValue(id, out var bus);
			if (!busFounded) Debug.LogWarning($"No bus with id {id} was found.");

			return bus;
		}

		public Vector3[] CreatePathForBusEntry()
		{
			return MarketSystem.parkingController.CreatePathForBusEntry();
		}

		public Vector3[] CreatePathForBusExit()
		{
			return MarketSystem.parkingController.CreatePathForBusExit();
		}

		public PeopleController CreateClient()
		{
			return MarketSystem.PeopleSystem.CreateNormalRandomClient();
		}

		/// <summary>
		/// Returns the view to the pool and then drops the entry. The controller and model steps do
		/// no work of their own.
		/// </summary>
		public void Destroy(string id)
		{
			var bus = FindBus(id);
			DestroyController(bus.Controller);
			DestroyModel(bus.Model);
			DestroyView(bus.View);

			Buses.Remove(id);
		}

		private void DestroyController(BusBoosterController controller)
		{ }

		private void DestroyModel(BusBoosterModel model)
		{ }

		private void DestroyView(BusBoosterView view)
		{
			Pool.unloadObject(view.gameObject);
		}

		public void Dispose()
		{
			// The keys are copied because Destroy removes entries from Buses, which would break a
			// live enumeration of the dictionary.
			var buses = new List<string>(Buses.Keys);
			foreach (var busId in buses)
			{
				Destroy(busId);
			}
		}

		private void OnBusLeavesMap()
		{
			IsBoosterActive = false;
			MessageBus.Notify(new BoosterFinishedEvent(BoosterType.Bus));
		}

		protected struct Bus
		{
			public BusBoosterController Controller;
			public BusBoosterView View;
			public BusBoosterModel Model;
		}
	}
}
