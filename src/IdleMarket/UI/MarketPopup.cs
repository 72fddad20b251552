/*
 * Base popup for the market UI: it fades a CanvasGroup in and out with DOTween sequences and
 * manages its own event subscriptions. Subclasses customise it through the protected virtual
 * hooks, which the public methods call in a fixed order. Initialize caches the CanvasGroup, runs
 * InitializeInternal, then subscribes, and Dispose unsubscribes before DisposeInternal. When
 * enabled, a per-second server time message drives RefreshInternal, while the close button and
 * Close run the subclass close hook before the public UnityEvent. IsInitialized and
 * IsSubscribedToEvents guard against double setup and duplicate listeners.
 */
using System;
using Zaltanix.Messaging;
using Zaltanix.IdleMarket.UI.Buttons;
using zaltanix.coreserver.controllers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace Zaltanix.IdleMarket.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class MarketPopup : MonoBehaviour, IDisposable
    {
        [SerializeField] private bool _refreshEachSecond;

        [SerializeField] protected MarketButton CloseButton;

        [HideInInspector] public UnityEvent OnCloseButtonClicked;

        protected CanvasGroup CanvasGroup { get; private set; }

        public bool IsInitialized { get; private set; }
        public bool IsSubscribedToEvents { get; private set; }

        /// <summary>
        /// A popup part way through its fade-in already counts as visible, since any alpha above
        /// zero passes.
        /// </summary>
        public bool IsVisible => gameObject.activeSelf && CanvasGroup.alpha > 0;

        [Inject] protected IMessageBus MessageBus { get; private set; }

        public bool CanBeClosedManually = true;

        #region PUBLIC METHODS

        public void Initialize()
        {
            // Calling this again tears down first, so subscriptions and subclass state are rebuilt
            // rather than duplicated.
            if (IsInitialized)
                Dispose();

            // This must run before the hooks, since ShowInternal, HideInternal and IsVisible read
            // CanvasGroup.
            CanvasGroup = GetComponent<CanvasGroup>();

            InitializeInternal();
            SubscribeToEvents();

            IsInitialized = true;
        }

        public Sequence Show(float duration = 0.2f)
        {
            if (!IsInitialized)
            {
                Debug.LogWarning($"Popup {this} has not been initialized before showing it. Forcing initialization now.");
                Initialize();
            }

            // The "UI" id lets all popup tweens be found or killed together through DOTween.
            var sequence = DOTween.Sequence().SetId("UI");

            // Input is blocked while the popup animates and only re-enabled once ShowInternal's
            // sequence has finished.
            sequence.AppendCallback(() =>
            {
                CanvasGroup.blocksRaycasts = false;
            });

            sequence.Append(ShowInternal(duration));

            sequence.AppendCallback(() =>
            {
                CanvasGroup.blocksRaycasts = true;
            });

            return sequence;
        }

        public Sequence Hide(float duration = 0.2f)
        {
            var sequence = DOTween.Sequence().SetId("UI");

            // Clicks are blocked from the moment hiding starts, so a fading popup cannot be
            // pressed.
            sequence.AppendCallback(() =>
            {
                CanvasGroup.blocksRaycasts = false;
            });

            sequence.Append(HideInternal(duration));

            sequence.AppendCallback(() =>
            {
                CanvasGroup.blocksRaycasts = false;
            });

            return sequence;
        }

        public void SubscribeToEvents()
        {
            // Dropping the old listeners first keeps a repeated call from registering every
            // handler twice.
            if (IsSubscribedToEvents)
                UnSubscribeToEvents();

            if (_refreshEachSecond)
                MessageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(OnSecondElapsedEvent);

            if (CloseButton != null && CanBeClosedManually)
                CloseButton.onClick.AddListener(OnCloseButtonClickedEvent);

            SubscribeToEventsInternal();

            IsSubscribedToEvents = true;
        }

        public void UnSubscribeToEvents()
        {
            if (!IsSubscribedToEvents)
                return;

            // The same flags are checked again here, so _refreshEachSecond and CanBeClosedManually
            // should keep the values they had when subscribing, or the listeners will not be
            // removed.
            if (_refreshEachSecond)
                MessageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(OnSecondElapsedEvent);

            if (CloseButton != null && CanBeClosedManually)
                CloseButton.onClick.RemoveListener(OnCloseButtonClickedEvent);

            UnSubscribeToEventsInternal();

            IsSubscribedToEvents = false;
        }

        public void Dispose()
        {
            // Dispose does nothing on a popup that was never initialised or was already disposed.
            if (!IsInitialized)
                return;

            UnSubscribeToEvents();
            DisposeInternal();

            IsInitialized = false;
        }

        public void Close()
        {
            // This goes through the same path as a button click, so the hook and the event fire
            // even when CanBeClosedManually is false.
            OnCloseButtonClickedEvent();
        }

        #endregion

        #region EVENTS LISTENERS

        private void OnSecondElapsedEvent(IMessageBusEvent eventData)
        {
            RefreshInternal();
        }

        private void OnCloseButtonClickedEvent()
        {
            // The subclass reacts first, and listeners on OnCloseButtonClicked run after it.
            OnCloseButtonClickedInternal();
            OnCloseButtonClicked.Invoke();
        }

        #endregion

        #region PROTECTED METHODS

        protected virtual void InitializeInternal()
        {

        }

        protected virtual Sequence ShowInternal(float duration = 0.2f)
        {
            var sequence = DOTween.Sequence().SetId("UI");

            // Fades to full opacity over duration seconds, 0.2 by default; overrides may return
            // any sequence, and Show wraps it with the input toggles.
            sequence.Append(CanvasGroup.DOFade(1, duration));

            return sequence;
        }

        protected virtual Sequence HideInternal(float duration = 0.2f)
        {
            var sequence = DOTween.Sequence().SetId("UI");

            sequence.Append(CanvasGroup.DOFade(0, duration));

            return sequence;
        }

        protected virtual void SubscribeToEventsInternal()
        {

        }

        protected virtual void UnSubscribeToEventsInternal()
        {

        }

        protected virtual void DisposeInternal()
        {

        }

        protected virtual void OnCloseButtonClickedInternal()
        {
            
        }

        protected virtual void RefreshInternal()
        {

        }

        #endregion
    }
}
