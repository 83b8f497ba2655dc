// Stand-in for DOTween (DG.Tweening): tweens and sequences that the player advances each frame,
// moving values linearly whatever the ease; a tween whose target is destroyed is killed.
// Written from the game's calls; not DOTween's code.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InOutQuad,
        OutCubic
    }

    public enum RotateMode
    {
        Fast
    }

    internal sealed class TweenWait : YieldInstruction
    {
        internal readonly Tween tween;

        internal TweenWait(Tween tween)
        {
            this.tween = tween;
        }
    }

    public abstract class Tween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal float duration;
        float elapsed;
        bool completed;
        bool killed;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        protected Tween(float duration)
        {
            this.duration = duration;
            active.Add(this);
        }

        internal bool IsDone => completed || killed;

        internal virtual bool HasTarget => false;

        internal virtual bool TargetDestroyed => false;

        public YieldInstruction WaitForCompletion() => new TweenWait(this);

        /// <summary>Moves to the given time of its own; the last call completes it.</summary>
        internal virtual void Goto(float time)
        {
            onUpdate?.Invoke();
        }

        internal void Advance(float time)
        {
            if (IsDone) return;
            elapsed = Math.Min(time, duration);
            Messages.Guard(() => Goto(elapsed));
            if (time >= duration)
            {
                completed = true;
                Messages.Guard(() => onComplete?.Invoke());
            }
        }

        /// <summary>One frame for the tweens that run on their own.</summary>
        internal static void StepAll(float deltaTime)
        {
            foreach (var tween in active.ToList())
            {
                if (tween.TargetDestroyed) tween.killed = true;
                else tween.Advance(tween.elapsed + deltaTime);
                if (tween.IsDone) active.Remove(tween);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Object target;
        readonly Func<Action<float>> begin;
        Action<float> apply;

        internal Tweener(Object target, float duration, Func<Action<float>> begin) : base(duration)
        {
            this.target = target;
            this.begin = begin;
        }

        internal override bool HasTarget => !(target is null);

        internal override bool TargetDestroyed => HasTarget && !target;

        internal override void Goto(float time)
        {
            if (apply == null) apply = begin();
            apply(duration > 0f ? time / duration : 1f);
            base.Goto(time);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        float lastStart;
        float end;

        internal Sequence() : base(0f)
        {
        }

        internal override bool HasTarget => items.Any(i => i.tween.HasTarget);

        internal override bool TargetDestroyed => items.Any(i => i.tween.TargetDestroyed);

        Sequence Insert(float at, Tween tween)
        {
            active.Remove(tween);
            items.Add((at, tween));
            end = Math.Max(end, at + tween.duration);
            duration = Math.Max(duration, end);
            return this;
        }

        public Sequence Append(Tween tween)
        {
            lastStart = end;
            return Insert(lastStart, tween);
        }

        public Sequence Join(Tween tween) => Insert(lastStart, tween);

        public Sequence AppendInterval(float interval)
        {
            lastStart = end;
            end += interval;
            duration = Math.Max(duration, end);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            callbacks.Add((atPosition, callback));
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Goto(float time)
        {
            foreach (var (at, tween) in items)
            {
                if (time >= at) tween.Advance(time - at);
            }
            foreach (var call in callbacks.Where(c => c.at <= time).ToList())
            {
                callbacks.Remove(call);
                call.callback();
            }
            base.Goto(time);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class DOVirtual
    {
        sealed class Delay : Tween
        {
            internal Delay(float delay) : base(delay)
            {
            }
        }

        /// <summary>
        /// ignoreTimeScale is ignored: the delay advances by the same deltaTime that StepAll gives
        /// every other tween, while DOTween times such a call on unscaled time when the flag is
        /// true.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return new Delay(delay) { onComplete = callback };
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored, and every tween moves linearly; DOTween shapes progress with the
        /// chosen curve and, without SetEase, applies its default ease.
        /// </summary>
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween => tween;

        public static T OnUpdate<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onUpdate = action;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return new Tweener(target, duration, () =>
            {
                var from = get();
                return k => set(Vector3.Lerp(from, end, k));
            });
        }

        static Tweener Rotate(Transform target, float duration, Func<Quaternion> get, Action<Quaternion> set, Vector3 end)
        {
            return new Tweener(target, duration, () =>
            {
                var from = get().eulerAngles;
                return k => set(Quaternion.Euler(Mathf.LerpAngle(from.x, end.x, k), Mathf.LerpAngle(from.y, end.y, k), Mathf.LerpAngle(from.z, end.z, k)));
            });
        }

        /// <summary>
        /// snapping is ignored; when it is true, DOTween rounds each moved value to a whole number.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => To(target, duration, () => target.position, v => target.position = v, endValue);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => To(target, duration, () => target.localScale, v => target.localScale = v, Vector3.one * endValue);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, duration, () => target.rotation, q => target.rotation = q, endValue);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, duration, () => target.localRotation, q => target.localRotation = q, endValue);

        /// <summary>Shakes around where it stands and comes back there.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10)
        {
            // The shake is a sine of vibrato half-periods along strength, shrinking linearly to
            // zero, and takes the same path on every run; DOTween's shake moves in random
            // directions. Example: with vibrato 10 at k = 0.05, sin(0.5π) × 0.95 gives 0.95 of
            // strength.
            return new Tweener(target, duration, () =>
            {
                var from = target.localPosition;
                return k => target.localPosition = from + strength * ((float)Math.Sin(k * vibrato * Math.PI) * (1f - k));
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.alpha;
                return k => target.alpha = Mathf.Lerp(from, endValue, k);
            });
        }
    }
}
