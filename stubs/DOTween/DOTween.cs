// Stands in for DOTween's static DOTween class and its chain settings (DG.Tweening), written for this
// project from their callers in src/: Sequence(), Pause/Play/Kill by id or target, SetTweensCapacity, and
// SetId, SetTarget, SetEase, SetDelay, OnComplete, Play on any tween. The tweens are moved by the frame loop:
// the first tween made creates a hidden GameObject whose Update advances every playing tween by Time.deltaTime.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static GameObject _driver;

        public static Sequence Sequence() => new Sequence();

        /// <summary>The real engine preallocates its pools here; this one grows as needed.</summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }

        public static int Pause(object targetOrId) => Matching(targetOrId).Count(t => { t.IsPlaying = false; return true; });

        public static int Play(object targetOrId) => Matching(targetOrId).Count(t => { t.IsPlaying = true; return true; });

        public static int Kill(object targetOrId, bool complete = false)
        {
            var matching = Matching(targetOrId);
            foreach (var tween in matching)
            {
                if (complete)
                {
                    tween.GotoEnd();
                }
                tween.IsActive = false;
            }
            return matching.Count;
        }

        private static List<Tween> Matching(object targetOrId) =>
            _tweens.Where(t => t.IsActive && (Equals(t.Id, targetOrId) || ReferenceEquals(t.Target, targetOrId))).ToList();

        internal static void Add(Tween tween)
        {
            if (_driver == null)
            {
                _driver = new GameObject("[DOTween]");
                _driver.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(_driver);
                _driver.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in _tweens.ToList())
            {
                if (tween.IsActive && tween.IsPlaying)
                {
                    tween.Advance(deltaTime);
                    if (tween.IsComplete)
                    {
                        tween.IsActive = false;
                    }
                }
            }
            _tweens.RemoveAll(t => !t.IsActive);
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T tween, object id) where T : Tween
        {
            tween.Id = id;
            return tween;
        }

        public static T SetTarget<T>(this T tween, object target) where T : Tween
        {
            tween.Target = target;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.EaseType = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.Delay = delay;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnCompleteCallback = action;
            return tween;
        }

        public static T Play<T>(this T tween) where T : Tween
        {
            tween.IsPlaying = true;
            return tween;
        }
    }
}
