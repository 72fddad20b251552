using Zaltanix.IdleMarket.Events;
using Zaltanix.IdleMarket.UI.Buttons;
using Zaltanix.Messaging;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.UI
{
    /// <summary>
    /// Base of the full-screen menus. It follows MarketPopup's life cycle: Initialize runs the
    /// subclass setup and subscribes once; ShowAnimated and HideAnimated wrap the subclass
    /// animations in a "UI" sequence that blocks input while it plays. Activating and deactivating
    /// the GameObject is left to whoever opens the menu (UISystem, EvolutionAnimationController).
    /// Like MarketPopup it needs a CanvasGroup on the same object for the click blocking.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class MarketMenu : MonoBehaviour
    {
        [SerializeField] protected MarketButton CloseButton;

        [Inject] protected UISystem UiSystem { get; private set; }
        [Inject] protected IMessageBus MessageBus { get; private set; }

        public bool IsInitialized { get; private set; }
        public bool IsSubscribedToEvents { get; private set; }

        /// <summary>
        /// True from ShowAnimated until the hide animation has finished.
        /// </summary>
        public bool IsVisible { get; private set; }

        public bool IsTransitioning { get; private set; }

        public void Initialize()
        {
            if (IsInitialized)
                UnSubscribeToEvents();

            InitializeInternal();
            SubscribeToEvents();

            IsInitialized = true;
        }

        public Sequence ShowAnimated(float duration = 0.2f)
        {
            IsVisible = true;
            IsTransitioning = true;
            var canvasGroup = GetComponent<CanvasGroup>();

            var sequence = DOTween.Sequence().SetId("UI");
            sequence.AppendCallback(() => canvasGroup.blocksRaycasts = false);
            sequence.Append(ShowAnimatedInternal(duration));
            sequence.AppendCallback(() =>
            {
                canvasGroup.blocksRaycasts = true;
                IsTransitioning = false;
            });

            MessageBus.Notify(new MenuOpentEvent(this));
            return sequence;
        }

        public Sequence HideAnimated(float duration = 0.2f)
        {
            IsTransitioning = true;
            var canvasGroup = GetComponent<CanvasGroup>();

            var sequence = DOTween.Sequence().SetId("UI");
            sequence.AppendCallback(() => canvasGroup.blocksRaycasts = false);
            sequence.Append(HideAnimatedInternal(duration));
            sequence.AppendCallback(() =>
            {
                IsTransitioning = false;
                IsVisible = false;
                MessageBus.Notify(new MenuClosedEvent(this));
            });

            return sequence;
        }

        public void SubscribeToEvents()
        {
            if (IsSubscribedToEvents)
                UnSubscribeToEvents();

            if (CloseButton != null)
                CloseButton.onClick.AddListener(OnCloseButtonClicked);

            SubscribeToEventsInternal();
            IsSubscribedToEvents = true;
        }

        public void UnSubscribeToEvents()
        {
            if (!IsSubscribedToEvents)
                return;

            if (CloseButton != null)
                CloseButton.onClick.RemoveListener(OnCloseButtonClicked);

            UnSubscribeToEventsInternal();
            IsSubscribedToEvents = false;
        }

        /// <summary>
        /// Called by UISystem when this menu becomes the top of the screen: after it opens and after
        /// a popup above it closes.
        /// </summary>
        public virtual void GetFocus()
        {
        }

        protected virtual void InitializeInternal()
        {
        }

        protected abstract Sequence ShowAnimatedInternal(float duration = 0.2f);

        protected abstract Sequence HideAnimatedInternal(float duration = 0.2f);

        protected abstract void SubscribeToEventsInternal();

        protected abstract void UnSubscribeToEventsInternal();

        private void OnCloseButtonClicked()
        {
            UiSystem.HideCurrentMenu();
        }
    }
}
