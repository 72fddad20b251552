/*
 * Fades a menu in and out for the evolution animation. Showing and hiding each return a DOTween
 * sequence that tweens the canvas group's alpha to 1 or to 0 over the given duration. The menu
 * subscribes to no events.
 */
using zaltanix.ui;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.IdleMarket.UI.Evolution
{
  public class EvolutionAnimationMenu : MarketMenu
  {
    [SerializeField] private CanvasGroup _canvasGroup;

    protected override Sequence ShowAnimatedInternal(float duration = 0.2f)
    {
      return DOTween.Sequence().Append(_canvasGroup.DOFade(1, duration));
    }

    protected override Sequence HideAnimatedInternal(float duration = 0.2f)
    {
      return DOTween.Sequence().Append(_canvasGroup.DOFade(0, duration));
    }

    protected override void SubscribeToEventsInternal()
    {
    }

    protected override void UnSubscribeToEventsInternal()
    {
    }
  }
}
