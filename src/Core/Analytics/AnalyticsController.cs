/*
 * Routes analytics calls to the GameAnalytics, Facebook, AppsFlyer and editor providers. Lifecycle
 * calls (initialize, user id, currency, pause, resume) reach all four, but events reach only the
 * first three. Initialize must run first: it starts the providers and subscribes to the message
 * bus, so the game going to or returning from background pauses or resumes every provider.
 * SendEvent picks the targets by event type, and milestone events are sent only once.
 */
using Zaltanix.Messaging;
using Game.Scripts.Events;
using UnityEngine;
using Zenject;
using AnalyticsEvent = Zaltanix.Core.Analytics.Events.MilestoneEvent;

namespace Zaltanix.Core.Analytics
{
	public class AnalyticsController : IAnalyticsProvider
	{
		[Inject] public GameAnalyticsProvider GameAnalytics { get; private set; }
		[Inject] public FacebookAnalyticsProvider FacebookAnalytics { get; private set; }
		[Inject] public AppsFlyerAnalyticsProvider AppsFlyerAnalytics { get; private set; }
		[Inject] protected IMessageBus MessageBus { get; private set; }
		[Inject] private EditorAnalyticsProvider _editorAnalyticsProvider;
		[Inject] private AnalyticsSettings _analyticsSettings;

		/// <summary>
		/// Providers are initialized before the bus subscriptions, so a background event can only
		/// pause or resume providers that are already started. Subclasses that override this should
		/// still call it, or pause and resume are never wired.
		/// </summary>
		public virtual void Initialize()
		{
			GameAnalytics.Initialize();
			FacebookAnalytics.Initialize();
			AppsFlyerAnalytics.Initialize();
			_editorAnalyticsProvider.Initialize();

			MessageBus.Subscribe<GameReturnsFromBackgroundEvent>(OnGameReturnsFromBackground);
			MessageBus.Subscribe<GameGoesToBackgroundEvent>(OnGameGoesToBackground);
		}

		public void SetUserId(string userId)
		{
			GameAnalytics.SetUserId(userId);
			FacebookAnalytics.SetUserId(userId);
			AppsFlyerAnalytics.SetUserId(userId);
			_editorAnalyticsProvider.SetUserId(userId);
		}

		public void SetCurrencyCode(string currencyCode)
		{
			GameAnalytics.SetCurrencyCode(currencyCode);
			FacebookAnalytics.SetCurrencyCode(currencyCode);
			AppsFlyerAnalytics.SetCurrencyCode(currencyCode);
			_editorAnalyticsProvider.SetCurrencyCode(currencyCode);
		}

		public void Pause()
		{
			Debug.Log("#Analytics# Pausing analytics while the game is on the background.");
			GameAnalytics.Pause();
			FacebookAnalytics.Pause();
			AppsFlyerAnalytics.Pause();
			_editorAnalyticsProvider.Pause();
		}

		public virtual void Resume()
		{
			Debug.Log("#Analytics# Resuming analytics after coming from background.");
			GameAnalytics.Resume();
			FacebookAnalytics.Resume();
			AppsFlyerAnalytics.Resume();
			_editorAnalyticsProvider.Resume();
		}

		/// <summary>
		/// Routing: a milestone event goes through the once-only path; a DesignEvent reaches only
		/// GameAnalytics; any other event reaches GameAnalytics, Facebook and AppsFlyer. The result
		/// is true only when every targeted provider reports success.
		/// </summary>
		public virtual bool SendEvent(IEvent analyticsEvent)
		{
			var success = true;
			if (analyticsEvent is AnalyticsEvent milestoneEvent)
				success = TrySendMilestoneEvent(milestoneEvent);
			else
			{
				success = GameAnalytics.SendEvent(analyticsEvent);

				if (!(analyticsEvent is DesignEvent))
				{
					// The provider call sits left of '&&' so it always runs; reversing the
					// operands would skip the remaining providers once one failed.
					success = FacebookAnalytics.SendEvent(analyticsEvent) && success;
					success = AppsFlyerAnalytics.SendEvent(analyticsEvent) && success;
				}
			}

			return success;
		}

		/// <summary>
		/// Returns false without sending if the event is already flagged. The flag is set after the
		/// three sends whatever they return, so a failed milestone is not retried through this
		/// method.
		/// </summary>
		private bool TrySendMilestoneEvent(AnalyticsEvent milestoneEvent)
		{
			if (milestoneEvent.HasBeenSentBefore)
			{
				Debug.LogWarning($"#Analytics# Milestones analytic {milestoneEvent.id} has been sent before. " +
				                 "Ignoring send operation.");
				return false;
			}

			var success = true;
			success = GameAnalytics.SendEvent(milestoneEvent) && success;
			success = FacebookAnalytics.SendEvent(milestoneEvent) && success;
			success = AppsFlyerAnalytics.SendEvent(milestoneEvent) && success;

			milestoneEvent.HasBeenSentBefore = true;
			return success;
		}

		public bool SendEventToFacebook(IEvent analyticsEvent)
		{
			return FacebookAnalytics.SendEvent(analyticsEvent);
		}

		public bool SendEventToAppsFlyer(IEvent analyticsEvent)
		{
			return AppsFlyerAnalytics.SendEvent(analyticsEvent);
		}

		/// <summary>
		/// The event payload is ignored; only the fact that the game came back matters.
		/// </summary>
		private void OnGameReturnsFromBackground(IMessageBusEvent eventData)
		{
			Resume();
		}

		private void OnGameGoesToBackground(IMessageBusEvent eventData)
		{
			Pause();
		}
	}
}
