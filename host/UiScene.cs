using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zaltanix.IdleMarket.UI;
using Zaltanix.IdleMarket.UI.Buttons;
using Zaltanix.IdleMarket.UI.Evolution;
using Zaltanix.IdleMarket.UI.GeneralManager;
using Zaltanix.IdleMarket.UI.Pagination;
using Zaltanix.IdleMarket.UI.Popups;
using Zaltanix.IdleMarket.UI.SellingPoint;
using Zaltanix.IdleMarket.UI.Sliders;
using Zaltanix.IdleMarket.UI.Widgets;
using zaltanix.ui;

namespace IdleMarket.Host
{
    /// <summary>
    /// The market scene's UI: UISystem on its canvas with the header, main menu, menus, popups and effects (filled
    /// by Placeholders), the menus and popups inactive until shown, the lists' nodes, a gem pack of the shop, and
    /// the EventSystem. The world camera (with WorldCameraMovement) looks down on the market from the south.
    /// </summary>
    public static class UiScene
    {
        /// <summary>One node a market evolution (static_data.json lists four).</summary>
        private const int Evolutions = 4;

        public static void Build()
        {
            Placeholders.Scene<EventSystem>("EventSystem");
            GameObject root = Placeholders.Scene("UISystem", typeof(Canvas), typeof(UISystem));
            var ui = root.GetComponent<UISystem>();

            Transform camera = ui.WorldCameraMovement.transform;
            camera.position = new Vector3(0f, 45f, -40f);
            camera.forward = Vector3.zero - camera.position;

            var evolution = Placeholders.Get<EvolutionMenu>(ui, "_evolutionMenu");
            var overview = Placeholders.Get<EvolutionMenuLevelOverviewDisplayer>(evolution, "_levelOverviewDisplayer");
            // The evolve button is the price button's own, so it is pressable only with the money.
            Placeholders.Get<ButtonPriceReactive>(overview, "_priceButton").button = Placeholders.Get<MarketButton>(overview, "_evolveButton");
            var levels = Placeholders.Get<EvolutionLevelsListDisplayer>(evolution, "_levelsListDisplayer");
            var dots = Placeholders.Get<PaginationIndicator>(levels, "_paginationIndicator");
            for (int i = 0; i < Evolutions; i++)
            {
                Node<EvolutionLevelsListNodeDisplayer>(levels.transform, "Level");
                Node<PaginationIndicatorNode>(dots.transform, "Dot");
            }
            Placeholders.Get<GeneralManagerMenu>(ui, "_generalManagerMenu").InAppSKU = "GENERAL_MANAGER";
            var point = Placeholders.Get<SellingPointMenu>(ui, "_sellingPointMenu");
            var products = Placeholders.Get<SellingPointProductListDisplayer>(point, "_productListDisplayer");
            // The menus slide their displayers in and out as parts of their own.
            foreach (Component part in new Component[] { overview, levels, products, Placeholders.Get<SellingPointUpgradeDisplayer>(point, "_upgradeDisplayer") })
            {
                part.gameObject.AddComponent<CanvasGroup>();
            }
            var slider = Placeholders.Get<MarketSlider>(Node<SellingPointProductListNode>(Placeholders.Get<Transform>(products, "_productsContainer"), "Product"), "_progressSlider");
            Placeholders.Set(slider, "_slider", slider.GetComponent<Slider>());
            foreach (string menu in new[] { "_evolutionMenu", "_generalManagerMenu", "_sellingPointMenu", "_welcomeBackMenu" })
            {
                Placeholders.Get<MarketMenu>(ui, menu).gameObject.SetActive(false);
            }

            // The popups that no code opens by name sit beside UIPopups' own; UIPopups.ShowPopup shows any of them.
            Transform popups = ui.Popups.transform;
            Node<NewVersionPopup>(popups, "NewVersionPopup");
            Node<FAQPopup>(popups, "FAQPopup");
            Node<QuantitiesPopup>(popups, "QuantitiesPopup");
            foreach (MarketPopup popup in popups.GetComponentsInChildren<MarketPopup>(true))
            {
                popup.GetComponent<CanvasGroup>().alpha = 0f;
                popup.gameObject.SetActive(false);
            }
            ui.Popups.GetComponentInChildren<WaitingServerResponsePopup>(true).CanBeClosedManually = false;
            Placeholders.Get<RectTransform>(ui.Effects, "_flyingGem").gameObject.SetActive(false);

            // A gem pack of the shop screen; its buy button calls BuyInApp, as wired in the inspector.
            var pack = Node<ShopInAppWidget>(root.transform, "ShopInAppWidget");
            Node<MarketButton>(pack.transform, "BuyButton").onClick.AddListener(pack.BuyInApp);

            // Each localized label sits on its text.
            foreach (TextLocalize text in root.GetComponentsInChildren<TextLocalize>(true))
            {
                text.gameObject.AddComponent<TextMeshProUGUI>();
            }
        }

        /// <summary>A UI child with the component, its fields filled as the editor leaves them.</summary>
        private static T Node<T>(Transform parent, string name) where T : Component
        {
            var node = new GameObject(name);
            node.AddComponent<RectTransform>();
            node.transform.SetParent(parent, false);
            var component = node.AddComponent<T>();
            Placeholders.Fill(component, node, 3);
            return component;
        }
    }
}
