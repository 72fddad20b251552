/*
 * Upgrade button for a generator. Showing a model sets the button's price and switches it between
 * the normal and max-level look. A click with enough money levels the generator up, re-shows the
 * display with the new price and fires OnUpgradedAction.
 */
using UnityEngine;
using TMPro;
using Zenject;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.UI.Widgets;
using Zaltanix.IdleMarket.Generators;
using System;

namespace Zaltanix.IdleMarket.UI.SellingPoint
{
    public class SellingPointUpgradeDisplayer : DisplayerBase<GeneratorModel>
    {
        [SerializeField] private ButtonPriceReactive _upgradeButton;

        [Inject] protected MarketSystem MarketSystem { get; private set; }

        /// <summary>
        /// Raised only after a successful level-up.
        /// </summary>
        public Action OnUpgradedAction;

        protected override void SubscribeToEventsInternal()
        {
            _upgradeButton.button.onClick.AddListener(OnUpgradeButtonClicked);
        }

        protected override void UnSubscribeToEventsInternal()
        {
            _upgradeButton.button.onClick.RemoveListener(OnUpgradeButtonClicked);
        }

        protected override void ShowInternal(GeneratorModel element)
        {
            _upgradeButton.gameObject.name = "UpgradeProductButton";
            _upgradeButton.requiredPrice = element.GetLevelUpPrice();
            Refresh();
        }

        public override void Refresh()
        {
            if (model.CanLevelUp)
            {
                _upgradeButton.ShowAsNormal();
            }
            else
            {
                _upgradeButton.ShowAsMaxReached();
            }
            _upgradeButton.Refresh();
        }

        private void OnUpgradeButtonClicked()
        {
            var currentMoney = MarketSystem.GetMoney();
            var requiredMoney = model.GetLevelUpPrice();
            // With too little money the click does nothing.
            if (currentMoney >= requiredMoney)
            {
                MarketSystem.LevelUpGenerator(model.id);
                // Show is called again rather than Refresh, because the level-up price changes and
                // only ShowInternal reads it.
                Show(model); //Refresh all
                OnUpgradedAction?.Invoke();
            }
        }
    }
}
