/*
 * Drives the running game scene through taps and game time, and checks both the MarketModel state
 * and what the widgets show. Every test calls Start first, which boots the game on a fresh save
 * for one second, caches the market and UI systems and subscribes to the message bus. The
 * subscriptions record a short tag for each event in _events, in the order the events arrive.
 * Private widget fields are reached by name through F. The Tap helper runs game time after each
 * tap so that menus and animations have settled before anything is read.
 */
using System.Collections.Generic;
using System.Linq;
using IdleMarket.Host;
using Services.Achievements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zaltanix.IdleMarket;
using Zaltanix.IdleMarket.Events;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Selection;
using Zaltanix.IdleMarket.UI;
using Zaltanix.IdleMarket.UI.Buttons;
using Zaltanix.IdleMarket.UI.Evolution;
using Zaltanix.IdleMarket.UI.GeneralManager;
using Zaltanix.IdleMarket.UI.Popups;
using Zaltanix.IdleMarket.UI.SellingPoint;
using Zaltanix.IdleMarket.UI.Widgets;
using Zaltanix.Messaging;

namespace IdleMarket.Tests
{
    /// <summary>The screen's jobs, driven by taps: generator menus, evolution menu, purchases, popups, widgets.</summary>
    public class UiTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this list starts empty every time.
        /// </summary>
        private readonly List<string> _events = new List<string>();
        private MarketSystem _market;
        private UISystem _ui;

        /// <summary>
        /// The model is read through the market system on each access, not held.
        /// </summary>
        private MarketModel Model => _market.GetModel();

        private void Start()
        {
            TestGame.Start(1f);
            _market = GameScene.Find<GameplaySystem>().MarketSystem;
            _ui = GameScene.Find<UISystem>();
            var bus = GameScene.Container.Resolve<IMessageBus>();
            // ShopProductChangedEvent is recorded as "ladder" along with the others, which is why
            // the theory below filters it out when looking for the generator's own event.
            bus.Subscribe<ShopBuildEvent>(e => _events.Add("build"));
            bus.Subscribe<ProductUpgradedEvent>(e => _events.Add("product"));
            bus.Subscribe<HireEmployeeEvent>(e => _events.Add("hire"));
            bus.Subscribe<ParkingMarketingUpgradedEvent>(e => _events.Add("parking"));
            bus.Subscribe<ShopProductChangedEvent>(e => _events.Add("ladder"));
        }

        /// <summary>
        /// The name must match the member of target exactly, and the value is read as T.
        /// </summary>
        private static T F<T>(object target, string name) => Placeholders.Get<T>(target, name);

        private static bool Tap(Component target, float seconds = 0.5f)
        {
            // Game time runs afterwards even when the tap missed; the return value tells the
            // caller whether it hit.
            bool hit = EngineLoop.Tap(target.gameObject);
            GameScene.Run(seconds);
            return hit;
        }

        /// <summary>Tapped on its visual once built, on its site before.</summary>
        private SellingPointMenu OpenZone(string zone)
        {
            Assert.True(Tap(Model.generatorControllers[zone].GetComponentsInChildren<SelectController>().Last()));
            // The zone counts as open only if the current menu is a SellingPointMenu for that
            // generator id.
            var menu = Assert.IsType<SellingPointMenu>(_ui.CurrentMenu);
            Assert.Equal(zone, menu.Generator.id);
            return menu;
        }

        /// <summary>
        /// The upgrade button is two levels deep: the menu's _upgradeDisplayer, then that
        /// displayer's _upgradeButton.
        /// </summary>
        private static ButtonPriceReactive Upgrade(SellingPointMenu menu) => F<ButtonPriceReactive>(F<object>(menu, "_upgradeDisplayer"), "_upgradeButton");

        [Fact]
        public void TappedShopIsBuiltThroughItsMenuOnlyWithTheMoney()
        {
            Start();
            ButtonPriceReactive upgrade = Upgrade(OpenZone("BAKERY"));
            Assert.False(upgrade.button.interactable);

            Model.money = 600;
            // The test waits a little over a second after changing the money before it reads
            // interactable.
            GameScene.Run(1.1f);
            Assert.True(upgrade.button.interactable);
            // With the money dropped after the button became interactable, the tap must still buy
            // nothing.
            Model.money = 10;
            Tap(upgrade.button);
            Assert.Equal(0, _market.FindModel("BAKERY").level);
            Assert.Equal(10, Model.money);

            Model.money = 600;
            GameScene.Run(1f);
            Tap(upgrade.button);
            Assert.Equal(1, _market.FindModel("BAKERY").level);
            // 600 - 100 shows that building cost 500, compared to three decimal places.
            Assert.Equal(100, Model.money, 3);
            Assert.Contains("build", _events);
            Assert.Contains(AchievementPlatform.Unlocked, id => id.Contains("BUILD_02"));
            // The generator widget's level label must show the new level.
            Assert.Equal("LVL: 1", F<Text>(F<GeneratorWidget>(_ui.CurrentMenu, "_generatorWidget"), "_textLevel").text);
        }

        [Theory]
        [InlineData("GROCERY", 24, "product")]
        [InlineData("CHECKOUT1", 19, "hire")]
        [InlineData("PARKING", 1, "parking")]
        public void LevelUpSendsTheEventOfItsGeneratorAndMovesTheProductLadder(string zone, int level, string expected)
        {
            Start();
            GeneratorModel generator = _market.FindModel(zone);
            generator.level = level;
            // The money is set high enough that cost never blocks the level-up.
            Model.money = 1e12;
            SellingPointMenu menu = OpenZone(zone);
            Tap(Upgrade(menu).button);

            // The last event other than "ladder" must be the one that belongs to this generator
            // type.
            Assert.Equal(expected, _events.Last(e => e != "ladder"));
            Assert.Equal(generator.CanLevelUp, Upgrade(menu).button.interactable);
            // The product list is shown only for shops.
            Assert.Equal(generator.isShop, F<Component>(menu, "_productListDisplayer").gameObject.activeSelf);
            if (generator.isShop)
            {
                Assert.Contains("ladder", _events);
                var nodes = menu.GetComponentsInChildren<SellingPointProductListNode>();
                // After the level-up, only the third product node is still locked.
                Assert.Equal(new[] { false, false, true }, nodes.Select(n => F<GameObject>(n, "_lockArea").activeSelf));
            }
        }

        [Fact]
        public void UnsubscribedUpgradeButtonLevelsNothingAndSingleProductListScrollsToTheStart()
        {
            Start();
            Model.money = 1e12;
            SellingPointMenu menu = OpenZone("GROCERY");
            // Once the displayer is unsubscribed, the tap must leave GROCERY at level 1.
            F<DisplayerBase<GeneratorModel>>(menu, "_upgradeDisplayer").UnSubscribeToEvents();
            Tap(Upgrade(menu).button);
            Assert.Equal(1, _market.FindModel("GROCERY").level);

            var products = F<SellingPointProductListDisplayer>(menu, "_productListDisplayer");
            // PARKING's product list is shown in the GROCERY menu to check where the scroll rests.
            products.Show(_market.FindModel("PARKING"));
            GameScene.Run(1.5f);
            Assert.Equal(0f, F<ScrollRect>(products, "_scroll").horizontalNormalizedPosition);
        }

        [Fact]
        public void HiringAndResearchArePaidAndRefusedWithoutTheMoney()
        {
            Start();
            GeneratorModel grocery = _market.FindModel("GROCERY");
            int employees = grocery.employeesBought;
            // With the starting money the hire is refused, and no hire event is sent.
            _market.BuyEmployeeToGenerator("GROCERY");
            Assert.Equal(employees, grocery.employeesBought);
            Assert.DoesNotContain("hire", _events);
            double cost = grocery.GetCostNextEmployee();
            Model.money = cost;
            _market.BuyEmployeeToGenerator("GROCERY");
            // Money equal to the cost is enough, and it leaves exactly 0.
            Assert.Equal((employees + 1, 0.0), (grocery.employeesBought, Model.money));
            Assert.Contains("hire", _events);

            Model.money = 0;
            Assert.False(_market.LevelUpResearch("GROCERY"));
            Model.money = 1e9;
            // The loop runs until LevelUpResearch returns false, and the research must then stand
            // at its maximum.
            while (_market.LevelUpResearch("GROCERY")) { }
            Assert.Equal(grocery.MaxResearchLevel, grocery.researchLevel);
        }

        [Fact]
        public void EvolutionMenuPagesAndEvolvesOnlyWhenAffordable()
        {
            Start();
            Tap(F<Component>(_ui, "_evolutionButton"));
            var menu = Assert.IsType<EvolutionMenu>(_ui.CurrentMenu);
            // On the first page there is nothing to the left.
            Assert.False(F<MarketButton>(menu, "_leftArrowButton").interactable);
            // 0.7 seconds gives the page change time to finish.
            Tap(F<Component>(menu, "_rightArrowButton"), 0.7f);
            Assert.Equal(1, menu.CurrentIndex);
            var levels = F<EvolutionLevelsListDisplayer>(menu, "_levelsListDisplayer");
            // The label shows the one-based page out of 4, so index 1 reads "2/4".
            Assert.Equal("2/4", F<TextMeshProUGUI>(levels, "_scrollIndexLabel").text);
            var evolve = F<MarketButton>(F<object>(menu, "_levelOverviewDisplayer"), "_evolveButton");
            Assert.True(evolve.gameObject.activeSelf);
            Tap(evolve);
            // The evolve button is visible but does nothing without the money.
            Assert.Equal(0, Model.evolution);

            // One more than the cost of evolution 1, followed by a refresh, lets the same tap
            // succeed.
            Model.money = _market.GetEvolutionCost(1) + 1;
            GameScene.Run(1.1f);
            Tap(evolve);
            Assert.Equal(1, Model.evolution);
        }

        [Fact]
        public void GeneralManagerPurchaseIsRefusedAndTheErrorShows()
        {
            Start();
            Tap(F<Component>(_ui, "_generalManagerButton"));
            var menu = Assert.IsType<GeneralManagerMenu>(_ui.CurrentMenu);
            Assert.Equal("4.99$", F<TextMeshProUGUI>(menu, "_priceLabel").text);
            Assert.Equal(0.2f, F<Slider>(menu, "_slider").value);
            Tap(F<Component>(menu, "_buyButton"), 0.1f);
            var waiting = Assert.IsType<WaitingServerResponsePopup>(_ui.Popups.CurrentPopup);
            // The close button does not dismiss the popup while it is waiting.
            Tap(F<Component>(waiting, "CloseButton"), 0.1f);
            Assert.Same(waiting, _ui.Popups.CurrentPopup);

            GameScene.Run(1.5f);
            // After 1.5 seconds the error LabelPopup replaces the waiting popup, and no general
            // manager is granted.
            Assert.IsType<LabelPopup>(_ui.Popups.CurrentPopup);
            Assert.False(waiting.gameObject.activeSelf);
            Assert.False(_market.HasGeneralManager);
        }

        [Fact]
        public void GemPackPurchaseIsRefusedAndTheErrorShows()
        {
            Start();
            var pack = _ui.GetComponentInChildren<ShopInAppWidget>();
            pack.SetInApp(GameScene.Container.Resolve<MarketGameStaticModel>().GetInApp("GEMS_BIG"));
            // Refresh is called before the labels are read.
            pack.Refresh();
            Assert.Equal("600", F<TextMeshProUGUI>(pack, "_amountLabel").text);
            Assert.Equal("9.99$", F<TextMeshProUGUI>(pack, "_priceLabel").text);
            Assert.True(F<Image>(pack, "_featuredFrame").gameObject.activeSelf);

            // The buy button is found as the child named "BuyButton".
            Tap(pack.transform.Find("BuyButton"), 1.5f);
            Assert.IsType<LabelPopup>(_ui.Popups.CurrentPopup);
        }

        [Fact]
        public void PopupsAnswerTheirButtons()
        {
            Start();
            var log = new List<string>();
            Application.LogCallback record = (text, trace, type) => log.Add(text);
            // Log messages are captured so the URL-open calls can be checked, and the handler is
            // removed before the last message is read.
            Application.logMessageReceived += record;
            int accepted = 0, cancelled = 0;
            for (int i = 0; i < 2; i++)
            {
                BinaryChoicePopup choice = _ui.Popups.ShowBinaryChoicePopup("ERROR_TITLE", "ERROR_DESCRIPTION",
                    () => { accepted++; _ui.Popups.HideCurrentPopup(); }, () => cancelled++);
                GameScene.Run(0.5f);
                Assert.Equal(Language.Get("ERROR_TITLE", "UI"), F<Component>(choice, "_titleLabel").GetComponent<TextMeshProUGUI>().text);
                Tap(F<Component>(choice, i == 0 ? "_acceptButton" : "_cancelButton"));
                // accepted stays 1 in the second round, and cancelled equals the round index.
                Assert.Equal((1, i), (accepted, cancelled));
                Assert.Equal(i == 0, choice.HasAccepted);
                Assert.False(choice.gameObject.activeSelf);
            }

            // Passing true also finds inactive popups.
            var update = _ui.Popups.GetComponentInChildren<NewVersionPopup>(true);
            update.Version = "2.0";
            _ui.Popups.ShowPopup(update);
            GameScene.Run(0.5f);
            Assert.Equal("v2.0", F<TextMeshProUGUI>(update, "_versionLabel").text);
            // The download button's URL-open call shows up in the captured log.
            Tap(F<Component>(update, "_downloadButton"));
            Assert.Contains("OpenURL: market://details?id=APP_PACKAGE_ID", log);
            Tap(F<Component>(update, "CloseButton"));
            Assert.False(update.gameObject.activeSelf);

            var faq = _ui.Popups.ShowPopup(_ui.Popups.GetComponentInChildren<FAQPopup>(true));
            GameScene.Run(0.5f);
            Tap(F<Component>(faq, "_supportButton"));
            Application.logMessageReceived -= record;
            string mail = log.Last();
            Assert.StartsWith("OpenURL: mailto:", mail);
            Assert.Contains("Platform%3A%20" + Application.platform, mail);
            // The mail body is percent-encoded: %3A for colon, %20 for space, %0A for newline. It
            // carries a hex user id and ends with the version, and the check for no "+" rules out
            // form-style encoding of spaces.
            Assert.Matches("User%20id%3A%20[0-9a-f]+%0A.*Version%3A%20[0-9.]+$", mail);
            Assert.DoesNotContain("+", mail);

            // Hidden but still active, the popup lets clicks through to the UI behind it.
            faq.Hide();
            GameScene.Run(0.5f);
            Assert.False(faq.GetComponent<CanvasGroup>().blocksRaycasts);
        }

        [Fact]
        public void QuestNoticeShownWhileTheLastOneHidesStaysForItsTwoSeconds()
        {
            Start();
            // The widget is assembled by hand, and each field ShowInfo uses is assigned before the
            // first call.
            var notice = new GameObject("QuestInfo", typeof(RectTransform), typeof(CanvasGroup)).AddComponent<QuestInfoWidget>();
            notice.rectTransform = (RectTransform)notice.transform;
            notice.canvasGroup = notice.GetComponent<CanvasGroup>();
            notice.label = notice.gameObject.AddComponent<TextMeshProUGUI>();
            notice.icon = new GameObject("Icon").AddComponent<Image>();
            notice.ShowInfo("first", null);
            // At 2.2 seconds the first notice is past its two seconds and is hiding when the
            // second arrives.
            GameScene.Run(2.2f);
            notice.ShowInfo("second", null);
            GameScene.Run(1f);
            // One second into the second notice it must still be shown, and by 2.5 seconds it must
            // be gone.
            Assert.True(notice.gameObject.activeSelf);
            GameScene.Run(1.5f);
            Assert.False(notice.gameObject.activeSelf);
        }

        [Fact]
        public void WidgetsFollowTheMarket()
        {
            Start();
            Animator alert = F<Animator>(GameScene.Find<Zaltanix.IdleMarket.Utils.WorldNotificationAlert>(), "_animator");
            // The world alert starts hidden and must be visible after 12 seconds with 600 money.
            Assert.False(alert.GetBool("IsVisible"));
            Model.money = 600;
            // Each second that a service is under way (its bar has begun) its progress widget stands over its generator.
            int servingSeconds = 0;
            GameScene.Run(12f, everySecond: _ =>
            {
                // A widget counts as serving only while it has a generator and its bar is below 1.
                var serving = Object.FindObjectsOfType<EmployeeProgressWidget>().Where(w => w.Generator != null && F<Slider>(w, "_progressSlider").value < 1f).ToList();
                servingSeconds += serving.Count > 0 ? 1 : 0;
                Assert.All(serving, w => Assert.NotEqual(new Vector2(-5000f, 5000f), ((RectTransform)w.transform).anchoredPosition));
            });
            Assert.True(alert.GetBool("IsVisible"));
            Assert.NotEqual(0, servingSeconds);
            var parking = GameScene.Find<Zaltanix.IdleMarket.Parking.ParkingUsageDisplayer>();
            // The parking label shows the available slots formatted with N0, which means group
            // separators and no decimals.
            Assert.Equal(parking.model.SurfaceVisuallyAvailableSlots.ToString("N0"), F<TextMeshPro>(parking, "_label").text);
        }
    }
}
