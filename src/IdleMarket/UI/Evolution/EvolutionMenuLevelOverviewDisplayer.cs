/*
 * Detail panel for a single evolution level. It shows the level's name, description, large
 * portrait and profit multiplier, and picks the old, current or next tag by comparing the level
 * with the model's evolution. For the level directly above the owned one it shows the evolve
 * button with its price. The price button is refreshed on every server second tick and each time a
 * level is shown. Clicks on evolve are re-raised through the public OnEvolveButtonClicked event,
 * which the menu listens to.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.UI.Buttons;
using Zaltanix.IdleMarket.UI.Widgets;
using Zaltanix.Messaging;
using zaltanix.coreserver.controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

using TMPro;
using zaltanix.ui;

namespace Zaltanix.IdleMarket.UI.Evolution
{
  public class EvolutionMenuLevelOverviewDisplayer : DisplayerBase<MarketModel>
  {
    [Inject] protected IAssetProvider AssetProvider { get; private set; }
    [Inject] protected MarketSystem MarketSystem { get; private set; }
    [Inject] protected IMessageBus MessageBus { get; private set; }

    [SerializeField] private TextLocalize _nameLabel;
    [SerializeField] private TextLocalize _descriptionLabel;
    [SerializeField] private Image _portrait;

    [SerializeField] private GameObject _oldTag;
    [SerializeField] private GameObject _currentTag;
    [SerializeField] private GameObject _nextTag;

    [SerializeField] private TextMeshProUGUI _profitMultiplier;

    [SerializeField] private MarketButton _evolveButton;
    [SerializeField] private ButtonPriceReactive _priceButton;

    [SerializeField] private GameObject _currentBottomArea;
    [SerializeField] private GameObject _oldBottomArea;

    /// <summary>
    /// Hidden in the inspector and invoked from the internal button handler, so owners subscribe
    /// here rather than to the button itself.
    /// </summary>
    [HideInInspector] public Button.ButtonClickedEvent OnEvolveButtonClicked;

    protected override void ShowInternal(MarketModel element)
    {
      // Showing the model displays its owned level. The menu may then call ShowLevel again with a
      // different level.
      ShowLevel(element.evolution);
    }

    protected override void SubscribeToEventsInternal()
    {
      _evolveButton.onClick.AddListener(OnEvolveButtonClickedEvent);
      
      // The price button is refreshed once per server second, so its affordability state can
      // follow changing money while the panel is open.
      MessageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(OnSecondElapsedEvent);
    }

    protected override void UnSubscribeToEventsInternal()
    {
      _evolveButton.onClick.RemoveListener(OnEvolveButtonClickedEvent);
      
      MessageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(OnSecondElapsedEvent);
    }

    private void OnSecondElapsedEvent(IMessageBusEvent eventData)
    {
      Refresh();
    }

    public void ShowLevel(int level)
    {
      _nameLabel.key = CreateNameKey(level);
      _descriptionLabel.key = CreateDescriptionKey(level);

      _nameLabel.Localize();
      _descriptionLabel.Localize();

      var icon = AssetProvider.ProvideResourceByName<Sprite>(CreateIconName(level));
      _portrait.sprite = icon;

      var profitMultiplier = MarketSystem.GetEvolutionMultiplier(level);
      // "N0" prints no decimals but adds culture group separators, for example 1500 as "x1,500"
      // under an invariant-style culture.
      _profitMultiplier.text = "x"+profitMultiplier.ToString("N0");

      // The branches compare the level with model.evolution. With evolution 2, levels 0–1 show the
      // old layout, level 2 shows the current layout, and higher levels show the next tag.
      if (level < model.evolution)
      {
        _oldTag.SetActive(true);
        _currentTag.SetActive(false);
        _nextTag.SetActive(false);
        
        _oldBottomArea.SetActive(true);
        _currentBottomArea.SetActive(false);

        _evolveButton.gameObject.SetActive(false);
      }
      else if (level == model.evolution)
      {
        _oldTag.SetActive(false);
        _currentTag.SetActive(true);
        _nextTag.SetActive(false);
        
        _oldBottomArea.SetActive(false);
        _currentBottomArea.SetActive(true);

        _evolveButton.gameObject.SetActive(false);
      }
      else if (level > model.evolution)
      {
        _oldTag.SetActive(false);
        _currentTag.SetActive(false);
        _nextTag.SetActive(true);
        
        _oldBottomArea.SetActive(false);
        _currentBottomArea.SetActive(false);

        // Only the immediate next level can be bought. At evolution 2, level 3 shows the button,
        // while level 4 shows the next tag without it.
        bool isNextEvolution = level == model.evolution + 1;
        _evolveButton.gameObject.SetActive(isNextEvolution);
        // The price is set for any future level, even when the button stays hidden. For past and
        // current levels it keeps whatever value was set last.
        _priceButton.requiredPrice = MarketSystem.GetEvolutionCost(level);
      }

      // Runs after requiredPrice is set, so the price button evaluates the new price.
      Refresh();
    }

    public override void Refresh()
    {
      _priceButton.Refresh();
    }

    private string CreateNameKey(int evolutionLevel)
    {
      return $"TITLE_{evolutionLevel}";
    }

    private string CreateDescriptionKey(int evolutionLevel)
    {
      return $"DESCRIPTION_{evolutionLevel}";
    }

    private string CreateIconName(int evolutionLevel)
    {
      return $"evolution_icon_big_{evolutionLevel}";
    }

    private void OnEvolveButtonClickedEvent()
    {
      OnEvolveButtonClicked.Invoke();
    }
  }
}
