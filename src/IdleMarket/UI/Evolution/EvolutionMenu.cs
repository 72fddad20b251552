/*
 * Evolution menu that lets the player page through evolution levels. On show it picks a starting
 * level from the player's model and syncs the overview panel, the level strip and the arrow
 * buttons to it. The arrows step CurrentIndex by one, and a pagination tween swaps the overview
 * content. The evolve button forwards the purchase to MarketSystem.
 */
using zaltanix.core;
using zaltanix.ui;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.UI.Buttons;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Evolution
{
  public class EvolutionMenu : MarketMenu
  {
    [Inject] protected MarketSystem MarketSystem { get; private set; }

    /// <summary>
    /// The level currently browsed in the menu. This can differ from the player's owned evolution
    /// level.
    /// </summary>
    public int CurrentIndex { get; private set; }

    [SerializeField] private CanvasGroup _headerArea;
    [SerializeField] private EvolutionMenuLevelOverviewDisplayer _levelOverviewDisplayer;
    [SerializeField] private EvolutionLevelsListDisplayer _levelsListDisplayer;
    [SerializeField] private CanvasGroup _pagniatorArea;

    [SerializeField] private MarketButton _leftArrowButton;
    [SerializeField] private MarketButton _rightArrowButton;

    /// <summary>
    /// Set while an arrow pagination sequence is running. Further arrow clicks are ignored until it
    /// clears.
    /// </summary>
    private bool _isPaginating;
    
    protected override void InitializeInternal()
    {
      _levelOverviewDisplayer.Initialize();
      _levelsListDisplayer.Initialize();
    }

    protected override Sequence ShowAnimatedInternal(float duration = 0.2f)
    {
      var levelOverview = _levelOverviewDisplayer.GetComponent<CanvasGroup>();
      var levelsList = _levelsListDisplayer.GetComponent<CanvasGroup>();

      // The model is read once here, and the callback below uses this snapshot.
      var model = MarketSystem.GetModel();
      
      // This sequence is not returned. It runs alongside the show animation, tagged "UI", and sets
      // the content while the panels animate in.
      DOTween.Sequence()
        .SetId("UI")
        .AppendCallback(() =>
        {
          CurrentIndex = model.evolution;
          
          bool isNextEvolutionAvaliable = CurrentIndex < MarketSystem.MaxEvolutionLevel;
          
          // Money must be strictly greater than the cost. For example, at evolution 2 with 1000
          // money and a level-3 cost of 800, the menu opens on level 3; with 800 money it opens on
          // level 2. The availability check also prevents asking for a cost above the maximum
          // level.
          bool canAffordNextEvolution = isNextEvolutionAvaliable && model.money > MarketSystem.GetEvolutionCost(model.evolution + 1);

          if (isNextEvolutionAvaliable && canAffordNextEvolution)
          {
            CurrentIndex = model.evolution + 1;
          }
          
          // Show(model) first displays the owned level, then ShowLevel replaces it with the chosen
          // index.
          _levelOverviewDisplayer.Show(model);
          _levelOverviewDisplayer.ShowLevel(CurrentIndex);
          
          _levelsListDisplayer.Show(model);
          // Show already highlighted the owned level, so it is deselected before the chosen index
          // is selected.
          _levelsListDisplayer.DeselectCurrent();
          _levelsListDisplayer.Select(CurrentIndex);

          // Arrows must be refreshed after CurrentIndex is final, because their interactable state
          // depends on it.
          RefreshPaginationArrows();
        });

      return UIAnimations.ShowMenu(_headerArea, new[] { levelOverview, levelsList, _pagniatorArea }, duration);
    }

    protected override Sequence HideAnimatedInternal(float duration = 0.2f)
    {
      var levelOverview = _levelOverviewDisplayer.GetComponent<CanvasGroup>();
      var levelsList = _levelsListDisplayer.GetComponent<CanvasGroup>();

      return UIAnimations.HideMenu(_headerArea, new[] { levelOverview, levelsList, _pagniatorArea }, duration);
    }

    
    protected override void SubscribeToEventsInternal()
    {
      _leftArrowButton.onClick.AddListener(OnLeftArrowClicked);
      _rightArrowButton.onClick.AddListener(OnRightArrowClicked);
      _levelOverviewDisplayer.OnEvolveButtonClicked.AddListener(OnEvolveButtonClicked);
    }

    protected override void UnSubscribeToEventsInternal()
    {
      _leftArrowButton.onClick.RemoveListener(OnLeftArrowClicked);
      _rightArrowButton.onClick.RemoveListener(OnRightArrowClicked);
      _levelOverviewDisplayer.OnEvolveButtonClicked.RemoveListener(OnEvolveButtonClicked);
    }
    
    private void OnLeftArrowClicked()
    {
      if (_isPaginating) return;
      
      var levelOverview = _levelOverviewDisplayer.GetComponent<CanvasGroup>();
      
      DOTween.Sequence()
        .SetId("UI")
        .AppendCallback(() =>
        {
          // The flag is raised inside the first callback and lowered in the last one, so it spans
          // the whole pagination tween.
          _isPaginating = true;
          CurrentIndex--;
          _levelsListDisplayer.DeselectCurrent();
          // The strip highlight moves immediately, while the overview text and image change only
          // inside the pagination callback.
          _levelsListDisplayer.Select(CurrentIndex);
        })
        .Append(UIAnimations.PaginateToRight(levelOverview, 0.5f, () =>
        {
          _levelOverviewDisplayer.ShowLevel(CurrentIndex);
          
          RefreshPaginationArrows();
        })).AppendCallback(() => { _isPaginating = false; });
    }

    private void OnRightArrowClicked()
    {
      if (_isPaginating) return;
      
      var levelOverview = _levelOverviewDisplayer.GetComponent<CanvasGroup>();
      
      DOTween.Sequence()
        .SetId("UI")
        .AppendCallback(() =>
        {
          _isPaginating = true;
          CurrentIndex++;
          _levelsListDisplayer.DeselectCurrent();
          _levelsListDisplayer.Select(CurrentIndex);
        })
        .Append(UIAnimations.PaginateToLeft(levelOverview, 0.5f, () =>
        {
          _levelOverviewDisplayer.ShowLevel(CurrentIndex);

          RefreshPaginationArrows();
        })).AppendCallback(() => { _isPaginating = false; });
    }
    
    /// <summary>
    /// Disabling the arrows at 0 and at the maximum level keeps the arrow handlers from moving
    /// CurrentIndex outside the range the level strip can index.
    /// </summary>
    private void RefreshPaginationArrows()
    {
      _leftArrowButton.interactable = CurrentIndex > 0;
      _rightArrowButton.interactable = CurrentIndex < MarketSystem.MaxEvolutionLevel;
    }

    /// <summary>
    /// Only forwards the request. This menu does not redraw itself here after the purchase.
    /// </summary>
    private void OnEvolveButtonClicked()
    {
      MarketSystem.BuyEvolution();
    }
  }
}
