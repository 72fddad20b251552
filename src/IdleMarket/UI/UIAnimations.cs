using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.IdleMarket.UI
{
    /// <summary>
    /// The shared menu and popup animations. Every one returns a "UI" sequence that the caller may
    /// append, join or return. Positions are anchored positions; each animated RectTransform keeps
    /// the position it had when first animated as its home, so repeated shows and hides never
    /// drift.
    /// </summary>
    public static class UIAnimations
    {
        private const float PageDistance = 200f;

        private static readonly Dictionary<RectTransform, Vector2> _homes = new Dictionary<RectTransform, Vector2>();

        /// <summary>
        /// The header slides in first, then the parts one after another; together they take
        /// duration.
        /// </summary>
        public static Sequence ShowMenu(CanvasGroup header, CanvasGroup[] parts, float duration)
        {
            var step = duration / (parts.Length + 1);
            var sequence = DOTween.Sequence().SetId("UI");

            sequence.Append(ShowVerticalIn(header, step, 100));
            foreach (var part in parts)
                sequence.Append(ShowVerticalIn(part, step, -100));

            return sequence;
        }

        /// <summary>
        /// The reverse of ShowMenu: the parts leave last first, then the header.
        /// </summary>
        public static Sequence HideMenu(CanvasGroup header, CanvasGroup[] parts, float duration)
        {
            var step = duration / (parts.Length + 1);
            var sequence = DOTween.Sequence().SetId("UI");

            for (var i = parts.Length - 1; i >= 0; i--)
                sequence.Append(HideVerticalOut(parts[i], step, -100));
            sequence.Append(HideVerticalOut(header, step, 100));

            return sequence;
        }

        /// <summary>
        /// Fades the group in while it moves from home + offsetY back to home.
        /// </summary>
        public static Sequence ShowVerticalIn(CanvasGroup group, float duration, float offsetY)
        {
            var rect = group.GetComponent<RectTransform>();
            var home = GetHome(rect);

            return DOTween.Sequence().SetId("UI")
                .AppendCallback(() =>
                {
                    group.alpha = 0;
                    rect.anchoredPosition = new Vector2(home.x, home.y + offsetY);
                })
                .Append(group.DOFade(1, duration))
                .Join(rect.DOAnchorPosY(home.y, duration));
        }

        /// <summary>
        /// Fades the group out while it moves from home to home + offsetY. With resetPosition the
        /// faded-out group is put back at home.
        /// </summary>
        public static Sequence HideVerticalOut(CanvasGroup group, float duration, float offsetY, bool resetPosition = false)
        {
            var rect = group.GetComponent<RectTransform>();
            var home = GetHome(rect);

            var sequence = DOTween.Sequence().SetId("UI")
                .Append(group.DOFade(0, duration))
                .Join(rect.DOAnchorPosY(home.y + offsetY, duration));

            if (resetPosition)
                sequence.AppendCallback(() => rect.anchoredPosition = home);

            return sequence;
        }

        /// <summary>
        /// The page leaves to the right, onSwap changes its content while hidden, and it comes back
        /// from the left.
        /// </summary>
        public static Sequence PaginateToRight(CanvasGroup page, float duration, TweenCallback onSwap)
        {
            return Paginate(page, duration, onSwap, 1);
        }

        /// <summary>
        /// The page leaves to the left, onSwap changes its content while hidden, and it comes back
        /// from the right.
        /// </summary>
        public static Sequence PaginateToLeft(CanvasGroup page, float duration, TweenCallback onSwap)
        {
            return Paginate(page, duration, onSwap, -1);
        }

        private static Sequence Paginate(CanvasGroup page, float duration, TweenCallback onSwap, float direction)
        {
            var rect = page.GetComponent<RectTransform>();
            var home = GetHome(rect);
            var half = duration * 0.5f;

            return DOTween.Sequence().SetId("UI")
                .Append(page.DOFade(0, half))
                .Join(rect.DOAnchorPos(home + new Vector2(direction * PageDistance, 0), half))
                .AppendCallback(onSwap)
                .AppendCallback(() => rect.anchoredPosition = home - new Vector2(direction * PageDistance, 0))
                .Append(page.DOFade(1, half))
                .Join(rect.DOAnchorPos(home, half));
        }

        private static Vector2 GetHome(RectTransform rect)
        {
            if (!_homes.TryGetValue(rect, out var home))
            {
                home = rect.anchoredPosition;
                _homes.Add(rect, home);
            }

            return home;
        }
    }
}
