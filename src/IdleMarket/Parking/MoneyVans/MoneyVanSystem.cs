/*
 * Runs money vans from a fixed pool of scene views. Once the MoneyVans tutorial is done, a van of
 * a random tier appears after a random delay, and each van carries a random payout multiplier.
 * Initialize must run before Tick: it hides every view and schedules the first van. Tick counts
 * down, and SpawnVan takes a free view, stores the model and view under a new id, and drives the
 * van to parking. A click pays production per second times the multiplier; the van then leaves and
 * its view goes back to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Parking.MoneyVans
{
	public class MoneyVanSystem : MonoBehaviour
	{
		[SerializeField]
		private MoneyVanView[] _vansPool;

		private float _timeRemainingForVan;
		/// <summary>
		/// This array runs in parallel with _vansPool, and true means the view at that index is
		/// showing a van.
		/// </summary>
		private bool[] _vansUsage;
		private Dictionary<int, MoneyVanView> _views;
		private Dictionary<int, MoneyVanModel> _models;
		
		private int _nextVanTier;

		/// <summary>
		/// Static, so ids keep rising across instances; it starts at 1 and grows by one per van.
		/// </summary>
		private static int ID = 1;
		
		[Inject]
		protected Market.MarketSystem MarketSystem { get; private set; }

		[Inject]
		protected zaltanix.corebase.IGameStaticModel StaticModel { get; private set;}

		[Inject]
		protected Messaging.IMessageBus MessageBus { get; private set; }

		[Inject] 
		protected Tutorial.TutorialSystem TutorialSystem { get; private set; }

		protected Model.MarketGameStaticModel MarketGameStaticModel { get; private set; }
		
		protected MoneyVanStaticModel MoneyVanStaticModel { get; private set; }

		public void Initialize()
		{
			_vansUsage = new bool[_vansPool.Length];
			_views = new Dictionary<int, MoneyVanView>();
			_models = new Dictionary<int, MoneyVanModel>();

			// Requires the injected static model to be a MarketGameStaticModel, because the cast
			// yields null for any other type.
			MarketGameStaticModel = StaticModel as Model.MarketGameStaticModel;

			// The "VANS" entry supplies the per-tier arrays for probabilities, delays and amounts
			// used below.
			MoneyVanStaticModel = MarketGameStaticModel.GetMoneyVan("VANS");

			foreach (MoneyVanView view in _vansPool)
			{
				view.Initialize();
				view.OnClicked = OnMoneyVanClicked;
				
				FreeView(view);
			}
			
			PrepareNextVanSpawn();
		}

		private void PrepareNextVanSpawn()
		{
			_nextVanTier = CalculateRandomTier();
			_timeRemainingForVan = CalculateRandomSpawnDelay(_nextVanTier);

			// ID is still 1 until the first van is created, so the extra initial delay applies
			// only before the very first spawn.
			if (ID == 1)
			{
				_timeRemainingForVan += MoneyVanStaticModel.initialSpawnDelay;
			}
		}

		public void Tick(float deltaTime)
		{
			// While every pooled view is busy, the countdown pauses instead of running ahead.
			if (!HasAvailableView)
			{
				return;
			}
			
			if(!TutorialSystem.IsCompleted(Tutorial.ETutorial.MoneyVans))
			{
				return;
			}

			_timeRemainingForVan -= deltaTime;
			// SpawnVan also schedules the next van, which resets the countdown.
			if (_timeRemainingForVan < 0)
			{
				SpawnVan();
			}
		}

		public MoneyVanView FindView(int id)
		{
			_views.TryGetValue(id, out var view);
			
			return view;
		}

		public MoneyVanModel FindModel(int id)
		{
			if (!_models.TryGetValue(id, out var model))
			{
				Debug.LogWarning($"No money van model with id {id} found");
			}

			return model;
		}
		
		/// <summary>
		/// Returns the view at once, while it is still driving in; clicks are ignored until it
		/// parks.
		/// </summary>
		public MoneyVanView SpawnVan()
		{
			MoneyVanView van = CreateVan(_nextVanTier);
			
			van.GoToParkingSlot();
			PrepareNextVanSpawn();

			return van;
		}

		public void DespawnVan(int id)
		{
			DestroyVan(id);
		}

		private int GenerateNewId()
		{
			return ID++;
		}
		
		private int CalculateRandomTier()
		{
			// Rolls in 0 to 100. With probabilities [50, 30, 20], a roll of 65 passes 50 and lands
			// within 80, giving tier 1.
			float randomChance = UnityEngine.Random.Range(0, 100.0f);
			float totalChance = 0;

			for (int i = 0; i < MoneyVanStaticModel.probabilities.Length; i++)
			{
				totalChance += MoneyVanStaticModel.probabilities[i];

				if (randomChance <= totalChance)
				{
					return i;
				}
			}

			// This is reached if the probabilities sum below the roll, and it picks the last tier.
			return MoneyVanStaticModel.probabilities.Length - 1;
		}
		
		private float CalculateRandomSpawnDelay(int tier)
		{
			// The delay and amount arrays are indexed by tier, so they need at least as many
			// entries as probabilities.
			return UnityEngine.Random.Range(MoneyVanStaticModel.minSpawnDelay[tier], MoneyVanStaticModel.maxSpawnDelay[tier]);
		}

		private float CalculateRanomMultiplier(int tier)
		{
			return UnityEngine.Random.Range(MoneyVanStaticModel.minAmount[tier], MoneyVanStaticModel.maxAmount[tier]);
		}

		private MoneyVanView CreateVan(int tier)
		{
			int vanId = GenerateNewId();

			float vanMultiplier = CalculateRanomMultiplier(tier);
			
			MoneyVanModel moneyVanModel = new MoneyVanModel(vanId, vanMultiplier);
			MoneyVanView view = FindAvailableView();

			UseView(view);
			
			view.Show(moneyVanModel);
			
			// The ids come from the incrementing counter, so Add does not meet a duplicate key
			// here.
			_models.Add(vanId, moneyVanModel);
			_views.Add(vanId, view);
			
			return view;
		}

		private void DestroyVan(int id)
		{
			MoneyVanView carView = FindView(id);

			FreeView(carView);

			_models.Remove(id);
			_views.Remove(id);
		}

		/// <summary>
		/// The view is matched by reference in the pool, and it is both marked used and activated.
		/// </summary>
		private void UseView(MoneyVanView view)
		{
			for (int i = 0; i < _vansPool.Length; i++)
			{
				if (_vansPool[i] == view)
				{
					_vansUsage[i] = true;
					_vansPool[i].gameObject.SetActive(true);
				}
			}
		}

		private void FreeView(MoneyVanView view)
		{
			for (int i = 0; i < _vansPool.Length; i++)
			{
				if (_vansPool[i] == view)
				{
					_vansUsage[i] = false;
					_vansPool[i].gameObject.SetActive(false);
				}
			}
		}

		private bool HasAvailableView
		{
			get
			{
				return FindAvailableView() != null;
			}
		}
		
		/// <summary>
		/// Returns the first free view in pool order, or null when all views are in use.
		/// </summary>
		private MoneyVanView FindAvailableView()
		{
			for (int i = 0; i < _vansPool.Length; i++)
			{
				if (_vansUsage[i] == false)
				{
					return (_vansPool[i]);
				}
			}

			return (null);
		}

		private void OnMoneyVanClicked(MoneyVanView moneyVanView)
		{
			// For example, a production of 12.5 per second with a multiplier of 40 pays 500.
			double moneyAmount = MarketSystem.GetModel().TotalProductionPerSecond * moneyVanView.model.Multiplier;
			
			MarketSystem.AddToStatistic("TRUCKS_COLLECTED", 1d);
			
			MarketSystem.AddMoneyAmount(moneyAmount);
			MarketSystem.VisualFeedback.ShowMoneyFeedback(moneyAmount, moneyVanView.VisualWorldPoint + (Vector3.up * 3f));
			MessageBus.Notify(new Events.MoneyVanClaimedEvent(moneyVanView));
			
			// The id is released and the view returned to the pool only when the park-out
			// animation reports that it has finished.
			moneyVanView.LeaveParkingSlot(() =>
			{
				DespawnVan(moneyVanView.model.Id);
			});
		}
	}
}
