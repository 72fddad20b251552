using Zaltanix.IdleMarket.Generators;
using Zaltanix.Messaging;
using zaltanix.coreserver.controllers;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.IdleMarket.UI.SellingPoint
{
    /// <summary>
    /// The menu of one generator (shop, checkout or parking), opened by tapping it: its level and
    /// next price, the upgrade button and the product ladder. The upgrade button follows the
    /// player's money every server second.
    /// </summary>
    public class SellingPointMenu : MarketMenu
    {
        [SerializeField] private CanvasGroup _headerArea;
        [SerializeField] private GeneratorWidget _generatorWidget;
        [SerializeField] private SellingPointUpgradeDisplayer _upgradeDisplayer;
        [SerializeField] private SellingPointProductListDisplayer _productListDisplayer;

        public GeneratorModel Generator { get; private set; }

        /// <summary>
        /// The generator to show; set before the menu is shown.
        /// </summary>
        public void SetGenerator(GeneratorModel generator)
        {
            Generator = generator;
        }

        protected override void InitializeInternal()
        {
            _upgradeDisplayer.Initialize();
            _productListDisplayer.Initialize();
        }

        protected override Sequence ShowAnimatedInternal(float duration = 0.2f)
        {
            _upgradeDisplayer.Show(Generator);
            // Only a shop has a product ladder; a checkout's or the parking's single product is its look.
            _productListDisplayer.gameObject.SetActive(Generator.isShop);
            if (Generator.isShop)
                _productListDisplayer.Show(Generator);
            RefreshWidget();

            return UIAnimations.ShowMenu(_headerArea, new[] { UpgradeArea, ProductListArea }, duration);
        }

        protected override Sequence HideAnimatedInternal(float duration = 0.2f)
        {
            return UIAnimations.HideMenu(_headerArea, new[] { UpgradeArea, ProductListArea }, duration);
        }

        protected override void SubscribeToEventsInternal()
        {
            _upgradeDisplayer.OnUpgradedAction += OnUpgraded;
            MessageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(OnSecondElapsedEvent);
        }

        protected override void UnSubscribeToEventsInternal()
        {
            _upgradeDisplayer.OnUpgradedAction -= OnUpgraded;
            MessageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(OnSecondElapsedEvent);
        }

        private CanvasGroup UpgradeArea => _upgradeDisplayer.GetComponent<CanvasGroup>();

        private CanvasGroup ProductListArea => _productListDisplayer.GetComponent<CanvasGroup>();

        private void OnUpgraded()
        {
            if (Generator.isShop)
                _productListDisplayer.Refresh();
            RefreshWidget();
        }

        private void OnSecondElapsedEvent(IMessageBusEvent eventData)
        {
            if (IsVisible)
                _upgradeDisplayer.Refresh();
        }

        private void RefreshWidget()
        {
            _generatorWidget.SetLevel(Generator.level);
            _generatorWidget.SetPrice(Generator.GetLevelUpPrice());
            _generatorWidget.SetProduction(Generator.ProductionPerSecond);
        }
    }
}
