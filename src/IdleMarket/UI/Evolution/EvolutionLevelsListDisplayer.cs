/*
 * Drives the horizontal strip of evolution level icons. Initialization collects the child node
 * displayers and treats each node's position as its evolution level. Selecting a level enlarges
 * its node, moves the pagination indicator, scrolls the strip and updates the "n/total" label.
 * CurrentSelectedIndex records which node to shrink on the next deselect.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.UI.Pagination;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

using TMPro;

namespace Zaltanix.IdleMarket.UI.Evolution
{
  public class EvolutionLevelsListDisplayer : DisplayerBase<MarketModel>
  {
    [Inject] protected MarketSystem MarketSystem { get; private set; }
    [SerializeField] private PaginationIndicator _paginationIndicator;
    [SerializeField] private ScrollRect _scroll;
    [SerializeField] private TextMeshProUGUI _scrollIndexLabel;

    protected EvolutionLevelsListNodeDisplayer[] _nodes;
    
    public int CurrentSelectedIndex { get; private set; }
    
    protected override void InitializeInternal()
    {
      _paginationIndicator.Initialize();

      // Passing true also collects nodes on inactive objects, so the array covers every level even
      // while parts of the list are hidden.
      _nodes = GetComponentsInChildren<EvolutionLevelsListNodeDisplayer>(true);
      
      for (var index = 0; index < _nodes.Length; index++)
      {
        var node = _nodes[index];
        // Each node is shown with its array index, which makes node index and evolution level the
        // same number everywhere else in this class.
        node.Show(index);
        node.AsInactive();
      }

      // -1 means nothing is selected yet, so the first DeselectCurrent finds no node to shrink.
      CurrentSelectedIndex = -1;
    }

    protected override void ShowInternal(MarketModel element)
    {
      // Deselecting first shrinks whichever node was enlarged before the model's level gets
      // highlighted.
      DeselectCurrent();
      Select(element.evolution);
    }

    /// <summary>
    /// evolutionLevel indexes _nodes directly with no range check, so it must lie between 0 and the
    /// node count minus one.
    /// </summary>
    public void Select(int evolutionLevel, float duration = 0.4f)
    {
      _nodes[evolutionLevel].AsActive();
      _paginationIndicator.ActivateNode(evolutionLevel, duration);
      
      // Maps the level onto the 0..1 scroll range. For example, level 3 with a maximum level of 6
      // scrolls to 0.5.
      var position = evolutionLevel / (float)MarketSystem.MaxEvolutionLevel;
      _scroll.DOHorizontalNormalizedPos(position, duration);

      CurrentSelectedIndex = evolutionLevel;
      RefreshIndexLabel();
    }

    public void DeselectCurrent(float duration = 0.4f)
    {
      _paginationIndicator.DeactivateCurrentNode(duration);
      DeselectNode(CurrentSelectedIndex, duration);
    }

    private void DeselectNode(int nodeIndex, float duration)
    {
      // Ignores -1 (no selection) and any index past the array.
      if (nodeIndex < 0) return;
      if (nodeIndex >= _nodes.Length) return;
      
      _nodes[nodeIndex].AsInactive(duration);
    }

    private void RefreshIndexLabel()
    {
      // Shown one-based. For example, index 3 with a maximum level of 6 reads "4/7".
      _scrollIndexLabel.text = $"{CurrentSelectedIndex + 1}/{MarketSystem.MaxEvolutionLevel + 1}";
    }
  }
}
