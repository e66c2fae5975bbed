// Stand-in for DOTween (DG.Tweening), not to be had here: tweens that really move and scale a
// transform as frames pass (Engine.Step ticks them) and call OnComplete at their end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad }

    public abstract class Tween
    {
        internal bool done;
        internal float leftover;
        internal Action onComplete;

        // Advances by dt and reports whether the tween has ended; an ended tween does nothing more.
        internal bool Step(float dt)
        {
            if (!done && Advance(dt))
            {
                done = true;
                onComplete?.Invoke();
            }
            return done;
        }

        internal abstract bool Advance(float dt);
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly float duration;
        Vector3 start, end;
        float elapsed;
        bool started, relative;
        /// <summary>
        /// A tween without SetEase moves linearly here, since ease starts at Linear, unlike
        /// DOTween, whose default ease is OutQuad; only Linear and InQuad exist in this stub.
        /// </summary>
        Ease ease;

        internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>The end value is read as an offset from where the tween starts.</summary>
        public Tweener SetRelative(bool isRelative = true)
        {
            relative = isRelative;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        internal override bool Advance(float dt)
        {
            if (!started)
            {
                started = true;
                start = getter();
                if (relative)
                    end = start + end;
            }
            elapsed += dt;
            float p = duration > 0 ? Math.Min(elapsed / duration, 1f) : 1f;
            setter(Vector3.Lerp(start, end, ease == Ease.InQuad ? p * p : p));
            leftover = elapsed - duration;
            return p >= 1f;
        }
    }

    /// <summary>Plays its tweens one after another.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> queue = new List<Tween>();

        public Sequence Append(Tween tween)
        {
            DOTween.active.Remove(tween);
            queue.Add(tween);
            return this;
        }

        internal override bool Advance(float dt)
        {
            while (queue.Count > 0)
            {
                var current = queue[0];
                if (!current.Step(dt))
                    return false;
                queue.RemoveAt(0);
                dt = Math.Max(current.leftover, 0);
            }
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            active.Add(sequence);
            return sequence;
        }

        /// <summary>Kills every tween; with complete, each first jumps to its end and completes.</summary>
        public static void Clear(bool complete)
        {
            var tweens = active.ToList();
            active.Clear();
            if (complete)
                foreach (var tween in tweens)
                    tween.Step(float.PositiveInfinity);
        }

        internal static void Tick(float dt)
        {
            foreach (var tween in active.ToList())
                if (tween.Step(dt))
                    active.Remove(tween);
        }

        internal static Tweener Add(Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            var tweener = new Tweener(getter, setter, end, duration);
            active.Add(tweener);
            return tweener;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored by both moves here; DOTween rounds the tweened values
        /// to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Add(() => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Add(() => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.Add(() => target.localScale, v => target.localScale = v, endValue, duration);
    }
}
