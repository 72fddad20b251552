/*
 * Shows the offline-earnings menu. SetEarnings must run before the menu is shown: it stores the
 * amount and both callbacks and fills the labels, as UISystem.ShowWelcomeBackMenu does before
 * calling ShowMenu. A collect press credits the stored amount to the market model, runs
 * onCollected and then hides the menu. The hide animation ends by running onClosed, so onCollected
 * always comes first when the player collects.
 */
using System;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.UI.Buttons;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.UI
{
    /// <summary>
    /// The offline-earnings menu: how long the player was away and what the market earned
    /// meanwhile. Collecting moves the earnings into the market's money, clears moneyPending and
    /// closes the menu.
    /// </summary>
    public class WelcomeBackMenu : MarketMenu
    {
        [SerializeField] private CanvasGroup _headerArea;
        [SerializeField] private CanvasGroup _bodyArea;
        [SerializeField] private TextMeshProUGUI _timeAwayLabel;
        [SerializeField] private TextMeshProUGUI _moneyEarnedLabel;
        [SerializeField] private MarketButton _collectButton;

        [Inject] protected MarketSystem MarketSystem { get; private set; }

        /// <summary>
        /// Holds the amount credited by the next collect press; it is zeroed once credited.
        /// </summary>
        private double _moneyEarned;
        private Action _onCollected;
        private Action _onClosed;

        public void SetEarnings(int secondsAway, double moneyEarned, Action onCollected, Action onClosed)
        {
            _moneyEarned = moneyEarned;
            _onCollected = onCollected;
            _onClosed = onClosed;

            _timeAwayLabel.text = secondsAway.ToLongReadableTime(2, TIME_UNIT.MINUTES, TIME_UNIT.DAYS);
            _moneyEarnedLabel.text = moneyEarned.ToShortUnitWithUnits();
        }

        protected override Sequence ShowAnimatedInternal(float duration = 0.2f)
        {
            return UIAnimations.ShowMenu(_headerArea, new[] { _bodyArea }, duration);
        }

        protected override Sequence HideAnimatedInternal(float duration = 0.2f)
        {
            // onClosed runs only after the whole hide animation ends. It also runs on any other
            // hide of this menu, collected or not.
            return UIAnimations.HideMenu(_headerArea, new[] { _bodyArea }, duration)
                .AppendCallback(() => _onClosed?.Invoke());
        }

        protected override void SubscribeToEventsInternal()
        {
            _collectButton.onClick.AddListener(OnCollectButtonClicked);
        }

        protected override void UnSubscribeToEventsInternal()
        {
            _collectButton.onClick.RemoveListener(OnCollectButtonClicked);
        }

        /// <summary>
        /// The earnings are cleared once credited, so a second press adds nothing.
        /// </summary>
        private void OnCollectButtonClicked()
        {
            var model = MarketSystem.GetModel();
            // Adds to the stored money directly rather than through a MarketSystem method.
            model.money += _moneyEarned;
            model.moneyPending = 0;
            _moneyEarned = 0;

            _onCollected?.Invoke();
            // Hiding here is what triggers onClosed, after onCollected has run.
            UiSystem.HideCurrentMenu();
        }
    }
}
