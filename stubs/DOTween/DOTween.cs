// Stand-in for DOTween (DG.Tweening): tweens run for real on the frames through a hidden updater object, as
// DOTween has; linear from the value at start to the end value over the duration after the delay, then OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal bool speedBased, started;
        internal Func<float> speedDistance;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal bool killed;

        public void Kill(bool complete = false)
        {
            if (killed) return;
            killed = true;
            if (complete) { apply(1f); if (onComplete != null) onComplete(); }
        }

        internal void Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; }
            if (!started)
            {
                started = true;
                begin();
                if (speedBased) duration = duration > 0 ? speedDistance() / duration : 0;
            }
            elapsed += dt;
            if (elapsed < duration) { apply(elapsed / duration); return; }
            killed = true;
            apply(1f);
            if (onComplete != null) onComplete();
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static GameObject _updater;

        public static void Init()
        {
            if (_updater != null) return;
            _updater = new GameObject("[DOTween]");
            _updater.AddComponent<DOTweenComponent>();
        }

        public static int KillAll(bool complete = false)
        {
            var all = Tweens.ToList();
            Tweens.Clear();
            foreach (var t in all) t.Kill(complete);
            return all.Count;
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Add<Tweener>(setter.Target, duration, () => start = getter(), p => setter(start + (endValue - start) * p), () => Math.Abs(endValue - start));
        }

        internal static T Add<T>(object target, float duration, Action begin, Action<float> apply, Func<float> distance) where T : Tween, new()
        {
            Init();
            var t = new T { target = target, duration = duration, begin = begin, apply = apply, speedDistance = distance };
            Tweens.Add(t);
            return t;
        }

        internal static void Kill(object target, bool complete)
        {
            foreach (var t in Tweens.Where(t => ReferenceEquals(t.target, target)).ToList()) t.Kill(complete);
            Tweens.RemoveAll(t => t.killed);
        }

        internal static void Update(float dt)
        {
            foreach (var t in Tweens.ToList()) if (!t.killed) t.Step(dt);
            Tweens.RemoveAll(t => t.killed);
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        private void Update() { DOTween.Update(Time.deltaTime); }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Move(Transform t, Func<Vector3> end)
        {
            Vector3 start = Vector3.zero, to = Vector3.zero;
            return DOTween.Add<Tweener>(t, 0, () => { start = t.localPosition; to = end(); }, p => t.localPosition = start + (to - start) * p, () => (float)Math.Sqrt((to - start).sqrMagnitude));
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored here, so positions are never rounded, while DOTween
            // rounds them to whole numbers when it is true.
            var tw = Move(t, () => endValue);
            tw.duration = duration;
            return tw;
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            var tw = Move(t, () => new Vector3(t.localPosition.x, endValue, t.localPosition.z));
            tw.duration = duration;
            return tw;
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            Vector3 start = Vector3.zero, to = Vector3.one * endValue;
            // With SetSpeedBased, the distance of zero makes the duration zero, so the scale jumps
            // at once; DOTween reads the duration as a speed.
            return DOTween.Add<Tweener>(t, duration, () => start = t.localScale, p => t.localScale = start + (to - start) * p, () => 0);
        }

        /// <summary>
        /// Vibrato, randomness and snapping are ignored here, and each frame takes a fresh random x
        /// and y offset within a linearly shrinking range; DOTween shapes the shake with vibrato
        /// and randomness.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false)
        {
            Vector3 origin = Vector3.zero;
            return DOTween.Add<Tweener>(t, duration, () => origin = t.localPosition, p =>
            {
                var s = strength * (1 - p);
                t.localPosition = p >= 1 ? origin : origin + new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), 0);
            }, () => 0);
        }

        /// <summary>
        /// Always returns 0 here, while DOTween returns how many tweens it killed.
        /// </summary>
        public static int DOKill(this Transform t, bool complete = false)
        {
            DOTween.Kill(t, complete);
            return 0;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }
    }
}
