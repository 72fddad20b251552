using System;
using Zaltanix.Core.Game.Utils;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Transitions;
using Zaltanix.IdleMarket.UI.Buttons;
using Zaltanix.IdleMarket.UI.Evolution;
using Zaltanix.IdleMarket.UI.GeneralManager;
using Zaltanix.IdleMarket.UI.SellingPoint;
using zaltanix.corebase.user;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.UI
{
    /// <summary>
    /// The game's screen: the header (money and gems), the main menu whose buttons open the
    /// evolution and general manager menus, one full-screen menu at a time, the popups, the
    /// effects, the transition wipe and the world camera bounds.
    /// </summary>
    public class UISystem : MonoBehaviour
    {
        [Header("Screen")]
        [SerializeField] private CanvasGroup _header;
        [SerializeField] private TextMeshProUGUI _moneyLabel;
        [SerializeField] private TextMeshProUGUI _gemsLabel;
        [SerializeField] private CanvasGroup _mainMenu;
        [SerializeField] private MarketButton _evolutionButton;
        [SerializeField] private MarketButton _generalManagerButton;
        [SerializeField] private MaskedUiTransition _transition;

        [Header("Menus")]
        [SerializeField] private EvolutionMenu _evolutionMenu;
        [SerializeField] private GeneralManagerMenu _generalManagerMenu;
        [SerializeField] private SellingPointMenu _sellingPointMenu;
        [SerializeField] private WelcomeBackMenu _welcomeBackMenu;

        [Header("Parts")]
        [SerializeField] private UIPopups _popups;
        [SerializeField] private UIEffects _effects;
        [SerializeField] private WorldCameraMovement _worldCameraMovement;

        [Inject] private MarketSystem _marketSystem;
        [Inject(Id = "localplayer")] private UserModel _userModel;

        public UIPopups Popups => _popups;
        public UIEffects Effects => _effects;
        public WorldCameraMovement WorldCameraMovement => _worldCameraMovement;
        public WelcomeBackMenu welcomeBackMenu => _welcomeBackMenu;

        /// <summary>
        /// The full-screen menu on top, or null when only the market is shown.
        /// </summary>
        public MarketMenu CurrentMenu { get; private set; }

        public bool IsMenuTransitioning =>
            _evolutionMenu.IsTransitioning || _generalManagerMenu.IsTransitioning ||
            _sellingPointMenu.IsTransitioning || _welcomeBackMenu.IsTransitioning;

        /// <summary>
        /// Runs at every GameplaySystem.Init (start and after each evolution); the listeners are
        /// removed first so they stay registered once.
        /// </summary>
        public void Initialize()
        {
            _evolutionButton.onClick.RemoveListener(ShowEvolutionMenu);
            _evolutionButton.onClick.AddListener(ShowEvolutionMenu);
            _generalManagerButton.onClick.RemoveListener(ShowGeneralManagerMenu);
            _generalManagerButton.onClick.AddListener(ShowGeneralManagerMenu);

            _transition.Initialize();
            _popups.Initialize(this);
        }

        public void Tick(float deltaTime)
        {
            _moneyLabel.text = _marketSystem.GetMoney().ToShortUnitWithUnits();
            _gemsLabel.text = (_userModel.resources.TryGetValue("gems", out var gems) ? gems.Value : 0).ToString();
        }

        #region Menus

        public void ShowEvolutionMenu()
        {
            ShowMenu(_evolutionMenu);
        }

        public void ShowGeneralManagerMenu()
        {
            ShowMenu(_generalManagerMenu);
        }

        public void ShowGeneratorMenu(GeneratorModel generator)
        {
            _sellingPointMenu.SetGenerator(generator);
            ShowMenu(_sellingPointMenu);
        }

        /// <summary>
        /// Opens the offline-earnings menu; its collect button credits moneyEarned.
        /// </summary>
        public void ShowWelcomeBackMenu(double oldMoney, int secondsAway, double moneyEarned, Action onCollected, Action onClosed)
        {
            _welcomeBackMenu.SetEarnings(secondsAway, moneyEarned, onCollected, onClosed);
            ShowMenu(_welcomeBackMenu);
        }

        /// <summary>
        /// Replaces the open menu with this one (initialized on its first show) and gives it focus.
        /// </summary>
        public void ShowMenu(MarketMenu menu)
        {
            if (CurrentMenu != null && CurrentMenu != menu)
                HideCurrentMenu();

            // Active first: the displayers collect their active nodes when they initialize.
            menu.gameObject.SetActive(true);
            if (!menu.IsInitialized)
                menu.Initialize();

            CurrentMenu = menu;
            menu.ShowAnimated();
            menu.GetFocus();
        }

        public void HideCurrentMenu()
        {
            if (CurrentMenu == null)
                return;

            var menu = CurrentMenu;
            CurrentMenu = null;
            menu.HideAnimated().OnComplete(() => menu.gameObject.SetActive(false));
        }

        #endregion

        #region Header, main menu and transition

        public void ShowMainMenu(float duration, Action onComplete = null)
        {
            Fade(_mainMenu, 1, duration).OnComplete(() => onComplete?.Invoke());
        }

        public void HideMainMenu(float duration)
        {
            Fade(_mainMenu, 0, duration);
        }

        public void ShowHeader(float duration)
        {
            Fade(_header, 1, duration);
        }

        public void HideHeader(float duration)
        {
            Fade(_header, 0, duration);
        }

        public Sequence ShowTransitionScreen(float duration)
        {
            return _transition.TransitionIn(duration);
        }

        public Sequence HideTransitionScreen(float duration)
        {
            return _transition.TransitionOut(duration);
        }

        private static Tween Fade(CanvasGroup group, float alpha, float duration)
        {
            group.blocksRaycasts = alpha > 0;
            return group.DOFade(alpha, duration).SetId("UI");
        }

        #endregion
    }
}
