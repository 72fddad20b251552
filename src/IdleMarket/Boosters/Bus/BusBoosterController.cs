/*
 * Drives one bus booster through its trip. It moves the view along an entry path, honks and spawns
 * the model's clients near the bus over time. Then it drives out along an exit path, raises
 * OnLeavesMap and asks the owning system to destroy it. BindTo must be called before GoToMarket,
 * because the trip reads both Model and View.
 */
using System;
using DG.Tweening;
using Zaltanix.Core.Game.Audio;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.People;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Zaltanix.IdleMarket.Boosters.Bus
{
	public class BusBoosterController : IDisposable
	{
		public BusBoosterModel Model { get; private set; }
		public BusBoosterView View { get; private set; }

		protected BusBoosterSystem BusSystem { get; private set; }

		private AudioSystem _audioSystem;

		public Action OnLeavesMap;

		public BusBoosterController(BusBoosterSystem busSystem, AudioSystem audioSystem)
		{
			BusSystem = busSystem;
			_audioSystem = audioSystem;
		}

		public void BindTo(BusBoosterModel model, BusBoosterView view)
		{
			BindToModel(model);
			BindToView(view);
		}

		public void BindToModel(BusBoosterModel model)
		{
			Model = model;
		}

		public void BindToView(BusBoosterView view)
		{
			View = view;
		}

		public void GoToMarket()
		{
			var path = BusSystem.CreatePathForBusEntry();
			View.MoveThroughPath(path, OnBusReachesMarket);
		}

		private void OnBusReachesMarket()
		{
			_audioSystem.Play("bus_horn");
			// Clients appear 3 units behind the bus's visual point, scattered ±2 on x and z,
			// spread over 2.5 seconds, and the bus leaves once they are all out.
			SpawnPeople(View.VisualPoint - Vector3.forward * 3f, 2f, 2.5f, OnClientsSpawnFinished);
		}

		/// <summary>
		/// Each person waits duration / count before appearing. With duration 2.5 and 5 people, one
		/// appears every 0.5 s. With zero people, the loop adds nothing and onFinished is the
		/// sequence's only step.
		/// </summary>
		public void SpawnPeople(Vector3 centerPoint, float range, float duration = 1f, Action onFinished = null)
		{
			var delayPerPerson = duration / Model.PeopleInsideCount;
			var sequence = DOTween.Sequence();

			for (var i = 0; i < Model.PeopleInsideCount; i++)
			{
				var x = centerPoint.x + Random.Range(-range, range);
				var y = centerPoint.y;
				var z = centerPoint.z + Random.Range(-range, range);

				sequence.AppendInterval(delayPerPerson);
				// x, y and z are fresh locals in each iteration, so each callback spawns at its
				// own point.
				sequence.AppendCallback(() => SpawnPerson(new Vector3(x, y, z)));
			}

			sequence.AppendCallback(() => onFinished?.Invoke());
		}

		private void SpawnPerson(Vector3 point)
		{
			var central = BusSystem.CreateClient();
			// Bus clients get twice the configured maximum waiting-zone time on top of their
			// normal allowance.
			central.SetExtraTimeInWaitingZone(MarketConfigurationStaticModel.maxTimeInWaitingZone * 2f);
			central.StartFromBus(point);
		}

		private void OnClientsSpawnFinished()
		{
			LeaveMarket(OnLeaveMarketFinished);
		}

		public void LeaveMarket(Action onFinished = null)
		{
			var path = BusSystem.CreatePathForBusExit();
			// With no callback given, the bus still raises OnLeavesMap and disposes itself on
			// arrival.
			View.MoveThroughPath(path, onFinished ?? OnLeaveMarketFinished);
		}

		private void OnLeaveMarketFinished()
		{
			OnLeavesMap?.Invoke();
			Dispose();
		}

		/// <summary>
		/// Destruction is delegated to the system, which frees the pooled view and forgets this bus
		/// by its Id.
		/// </summary>
		public void Dispose()
		{
			BusSystem.Destroy(Model.Id);
		}
	}
}
