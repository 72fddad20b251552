// Stands in for the DOTween shortcut extensions (DG.Tweening and its UI module) that src/ calls: each makes
// a Tweener whose target is the receiver, reading the start value when the tween starts and moving it to the
// end value. DOKill kills the tweens of that target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                var start = target.localScale;
                return t => target.localScale = Vector3.LerpUnclamped(start, endValue, t);
            });

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            target.RotateTo(() => Quaternion.Euler(endValue), duration);

        /// <summary>
        /// DOTween's DOLookAt also takes an axis constraint and an up vector; here the rotation is
        /// never constrained and uses LookRotation's default world up, with the direction taken
        /// from the position the transform has when the tween starts.
        /// </summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration) =>
            target.RotateTo(() => Quaternion.LookRotation(towards - target.position), duration);

        private static Tweener RotateTo(this Transform target, System.Func<Quaternion> end, float duration) =>
            new Tweener(target, duration, () =>
            {
                var start = target.rotation;
                var endRotation = end();
                return t => target.rotation = Quaternion.Slerp(start, endRotation, t);
            });

        /// <summary>Moves to endValue while hopping numJumps times, each jumpPower high.</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            new Tweener(target, duration, () =>
            {
                var start = target.position;
                return t =>
                {
                    // DOTween's DOJump returns a Sequence; here it is one linear Tweener whose
                    // hops are parabolas peaking at jumpPower halfway through each hop (numJumps
                    // 2, t 0.25: hop 0.5, lift jumpPower·4·0.5·0.5 = jumpPower).
                    float hop = t * numJumps % 1f;
                    target.position = Vector3.LerpUnclamped(start, endValue, t) + Vector3.up * (jumpPower * 4f * hop * (1f - hop));
                };
            }).SetEase(Ease.Linear);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float start = target.alpha;
                return t => target.alpha = Mathf.LerpUnclamped(start, endValue, t);
            });

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                var start = target.color;
                return t => target.color = start * (1f - t) + endValue * t;
            });

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                var start = target.anchoredPosition;
                return t => target.anchoredPosition = start + (endValue - start) * t;
            });

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float start = target.anchoredPosition.y;
                return t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Mathf.LerpUnclamped(start, endValue, t));
            });

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                var start = target.sizeDelta;
                return t => target.sizeDelta = start + (endValue - start) * t;
            });

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float start = target.horizontalNormalizedPosition;
                return t => target.horizontalNormalizedPosition = Mathf.LerpUnclamped(start, endValue, t);
            });

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration) =>
            new Tweener(target, duration, () =>
            {
                float start = target.GetFloat(property);
                return t => target.SetFloat(property, Mathf.LerpUnclamped(start, endValue, t));
            });
    }
}
