// Stands in for DOTween's Tween, Tweener and Sequence (DG.Tweening), written for this project from their
// callers in src/. A tween plays by itself from the frame after it is made (DOTween's autoplay), is moved
// by the frame loop (see DOTween.cs), applies its value along its ease, calls OnComplete at its end and is
// then killed. A Sequence places tweens and callbacks on a timeline (Append, Join, Insert, AppendInterval,
// AppendCallback); a tween placed in a sequence is moved only by that sequence, and starts from the value
// its target has when the sequence reaches it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        OutBack
    }

    public abstract class Tween
    {
        internal object Id;
        internal object Target;
        internal float Delay;
        internal float Length;
        internal Ease EaseType;
        internal TweenCallback OnCompleteCallback;
        internal bool IsPlaying = true;
        internal bool IsActive = true;
        internal bool InSequence;
        private float _time;
        private bool _started;
        private bool _completed;

        internal float FullDuration => Delay + Length;

        internal bool IsComplete => _completed;

        protected abstract void Startup();

        protected abstract void Apply(float position);

        internal void Advance(float deltaTime)
        {
            _time += deltaTime;
            Goto(_time);
        }

        /// <summary>Moves to a time counted from the tween's own start (its delay included).</summary>
        internal void Goto(float time)
        {
            float position = time - Delay;
            if (position < 0f || _completed)
            {
                return;
            }
            if (!_started)
            {
                _started = true;
                Startup();
            }
            Apply(Mathf.Min(position, Length));
            if (position >= Length)
            {
                _completed = true;
                OnCompleteCallback?.Invoke();
            }
        }

        internal void GotoEnd()
        {
            Goto(FullDuration);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }
    }

    /// <summary>A tween of one value of one target: it reads the start value when it starts and then sets
    /// the value for each eased fraction of its duration.</summary>
    public class Tweener : Tween
    {
        private readonly Func<Action<float>> _setup;
        private Action<float> _setter;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            Target = target;
            Length = duration;
            EaseType = Ease.OutQuad;
            _setup = setup;
            DOTween.Add(this);
        }

        protected override void Startup()
        {
            _setter = _setup();
        }

        protected override void Apply(float position)
        {
            _setter(Length > 0f ? Evaluate(EaseType, position / Length) : 1f);
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        private readonly HashSet<int> _firedCallbacks = new HashSet<int>();
        private float _lastInsertTime;

        internal Sequence()
        {
            EaseType = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween tween) => Insert(Length, tween);

        public Sequence Join(Tween tween)
        {
            float at = _lastInsertTime;
            Insert(at, tween);
            return this;
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.InSequence = true;
            DOTween.Remove(tween);
            _items.Add((atPosition, tween, null));
            _lastInsertTime = atPosition;
            Length = Mathf.Max(Length, atPosition + tween.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            Length += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _items.Add((Length, null, callback));
            return this;
        }

        protected override void Startup()
        {
            var ordered = _items.OrderBy(i => i.at).ToList();
            _items.Clear();
            _items.AddRange(ordered);
        }

        protected override void Apply(float position)
        {
            if (Length > 0f)
            {
                position = Mathf.Clamp01(Evaluate(EaseType, position / Length)) * Length;
            }
            for (int i = 0; i < _items.Count; i++)
            {
                var item = _items[i];
                if (position < item.at)
                {
                    continue;
                }
                if (item.tween != null)
                {
                    item.tween.Goto(position - item.at);
                }
                else if (_firedCallbacks.Add(i))
                {
                    item.callback();
                }
            }
        }
    }
}
