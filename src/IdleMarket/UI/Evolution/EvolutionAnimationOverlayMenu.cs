/*
 * Overlay menu drawn over the evolution animation. Callers push the new evolution level and profit
 * multiplier through two write-only properties, which update the title and multiplier labels at
 * once. Showing and hiding animate the board and the strips together.
 */
using zaltanix.ui;
using DG.Tweening;
using UnityEngine;

using TMPro;

namespace Zaltanix.IdleMarket.UI.Evolution
{
  public class EvolutionAnimationOverlayMenu : MarketMenu
  {
    [SerializeField] private TextLocalize _titleLabel;
    [SerializeField] private CanvasGroup _boardCanvas;
    [SerializeField] private CanvasGroup _stripsCanvas;

    [SerializeField] private TextMeshProUGUI _multiplierLabel;

    /// <summary>
    /// Write-only. The custom format "0." prints no fractional digits, so 12.4 shows as "x12".
    /// </summary>
    public double Multiplier
    {
      set => _multiplierLabel.text = $"x{value:0.}";
    }

    /// <summary>
    /// Write-only. Builds the TITLE_n localization key, the same pattern the level overview uses
    /// for names, and re-localizes straight away so the title changes without waiting for a
    /// refresh.
    /// </summary>
    public int EvolutionLevel
    {
      set
      {
        _titleLabel.key = $"TITLE_{value}";
        _titleLabel.Localize();
      }
    }

    protected override Sequence ShowAnimatedInternal(float duration = 0.2f)
    {
      var sequence = DOTween.Sequence();
      
      sequence.Append(UIAnimations.ShowVerticalIn(_boardCanvas, duration, -100));
      // Join starts the strips tween at the same moment as the board tween, so both pieces move as
      // one, with the same offset of -100.
      sequence.Join(UIAnimations.ShowVerticalIn(_stripsCanvas, duration, -100));

      return sequence;
    }

    protected override Sequence HideAnimatedInternal(float duration = 0.2f)
    {
      var sequence = DOTween.Sequence();
      
      sequence.Append(UIAnimations.HideVerticalOut(_boardCanvas, duration, -100));
      // Joined as in showing, so both parts leave together.
      sequence.Join(UIAnimations.HideVerticalOut(_stripsCanvas, duration, -100));

      return sequence;
    }

    protected override void SubscribeToEventsInternal()
    {
    }

    protected override void UnSubscribeToEventsInternal()
    {
    }
  }
}
