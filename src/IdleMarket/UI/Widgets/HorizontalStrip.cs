/*
 * Animates a strip sideways. Expand and Shrink each build a DOTween sequence that tweens the
 * body's width to the given size while keeping its stored height. When the strip has an end piece,
 * that piece slides at the same time. The sequence is returned so callers can chain it.
 */
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class HorizontalStrip : Strip
    {
        public override Sequence Expand(float size, float duration = 0.2f)
        {
            Sequence sequence = DOTween.Sequence();
            Vector2 vector = new Vector2(size, _originalHeight);
            
            // OutBack briefly overshoots the target width before settling; Shrink uses the default
            // ease instead.
            sequence.Append(_bodyRect.DOSizeDelta(vector, duration).SetEase(Ease.OutBack));

            if (HasEnd)
            {
                // Join runs this slide at the same time as the width tween, not after it.
                sequence.Join(_endRect.DOAnchorPos( new Vector2(0, -_endHeight), duration));
            }

            return sequence;
        }
        
        public override Sequence Shrink(float size, float duration = 0.2f)
        {
            Sequence sequence = DOTween.Sequence();
            Vector2 vector = new Vector2(size, _originalHeight);
            
            sequence.Append(_bodyRect.DOSizeDelta(vector,duration));
            
            if (HasEnd)
            {
                sequence.Join(_endRect.DOAnchorPos( new Vector2(0, 0), duration));
            }

            return sequence;
        }
    }
}
