/*
 * Forwards gameplay events from the message bus to the analytics provider. Most become design
 * events with a category hierarchy, and each evolution becomes a milestone. The constructor only
 * stores the two services. Initialize starts the provider and SubscribeToEvents registers the
 * handlers. Each method has its own flag, so repeated calls neither restart the provider nor add
 * duplicate handlers that would send every event twice.
 */
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Analytics.Events;
using Zaltanix.IdleMarket.Events;
using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket
{
    /// <summary>
    /// Sends the market's progress to analytics. GameplaySystem.Init runs again after each
    /// evolution, so both set-up calls act only the first time.
    /// </summary>
    public class MarketAnalytics
    {
        private readonly IAnalyticsProvider _analytics;
        private readonly IMessageBus _messageBus;

        /// <summary>
        /// The two flags are independent, so the provider can be started without subscribing and
        /// the reverse.
        /// </summary>
        private bool _isInitialized;
        private bool _isSubscribed;

        public MarketAnalytics(IAnalyticsProvider analytics, IMessageBus messageBus)
        {
            _analytics = analytics;
            _messageBus = messageBus;
        }

        public void Initialize()
        {
            if (_isInitialized) return;
            _isInitialized = true;
            _analytics.Initialize();
        }

        public void SubscribeToEvents()
        {
            if (_isSubscribed) return;
            _isSubscribed = true;

            // Each handler casts the bus event to its own type. The hierarchy names the category
            // and, for shop builds and product changes, adds the generator id.
            _messageBus.Subscribe<GameStartedEvent>(e => SendDesignEvent("Started", null, "Game"));
            _messageBus.Subscribe<ShopBuildEvent>(e => SendDesignEvent("Built", null, "Shops", ((ShopBuildEvent)e).Generator.GetId()));
            // The upgraded level is sent as the event value; events without a number pass null.
            _messageBus.Subscribe<ProductUpgradedEvent>(e => SendDesignEvent("Upgraded", ((ProductUpgradedEvent)e).Level, "Shops"));
            _messageBus.Subscribe<ShopProductChangedEvent>(e =>
            {
                var data = (ShopProductChangedEvent)e;
                SendDesignEvent("ProductChanged", data.productIndex, "Shops", data.generator.id);
            });
            _messageBus.Subscribe<HireEmployeeEvent>(e => SendDesignEvent("Hired", null, "Employees"));
            _messageBus.Subscribe<ParkingUpgradedEvent>(e => SendDesignEvent("Upgraded", null, "Parking"));
            _messageBus.Subscribe<ParkingMarketingUpgradedEvent>(e => SendDesignEvent("MarketingUpgraded", ((ParkingMarketingUpgradedEvent)e).Level, "Parking"));
            _messageBus.Subscribe<MoneyVanClaimedEvent>(e => SendDesignEvent("Claimed", null, "MoneyVans"));
            // An evolution of 3 is sent as the milestone EVOLUTION_3.
            _messageBus.Subscribe<MarketEvolvedEvent>(e => _analytics.SendEvent(new MilestoneEvent("EVOLUTION_" + ((MarketEvolvedEvent)e).evolution)));
        }

        /// <summary>
        /// The params array becomes the event's hierarchy, category first.
        /// </summary>
        private void SendDesignEvent(string eventName, float? value, params string[] hierarchy)
        {
            _analytics.SendEvent(new DesignEvent(eventName, value, hierarchy));
        }
    }
}
