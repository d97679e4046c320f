// Plain stand-in for the DOTween tweening library (DG.Tweening), written for this project from what the
// game scripts call. It is not DOTween's code. Tweens are advanced by the engine loop on scaled time
// through DOTween.Step(Time.deltaTime); the host's reset calls DOTween.Clear().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        internal float duration;
        internal float elapsed;
        internal float delay;
        /// <summary>The object animated, or null (DOTween.To). A destroyed target kills the tween silently.</summary>
        internal UnityEngine.Object target;
        internal TweenCallback onComplete;
        /// <summary>Reads the start values; called once, when the delay is over.</summary>
        internal Action onStart;
        /// <summary>Applies the normalised progress t (0..1).</summary>
        internal Action<float> apply;
        internal bool active = true;
        internal bool started;

        internal Tween() { }

        /// <summary>Stops the tween; with complete, snaps it to its end and calls onComplete first.
        /// Does nothing on a tween that is already finished or killed.</summary>
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !TargetDestroyed)
            {
                Finish();
                return;
            }
            active = false;
        }

        internal bool TargetDestroyed => (object)target != null && target == null;

        internal void Start()
        {
            if (started) return;
            started = true;
            onStart?.Invoke();
        }

        internal void Finish()
        {
            Start();
            apply?.Invoke(1f);
            active = false;
            onComplete?.Invoke();
        }

        internal void Advance(float dt)
        {
            if (TargetDestroyed) { active = false; return; }
            if (delay > 0f)
            {
                if (dt < delay) { delay -= dt; return; }
                dt -= delay;
                delay = 0f;
            }
            Start();
            elapsed += dt;
            if (elapsed >= duration) { Finish(); return; }
            apply?.Invoke(elapsed / duration);
        }
    }

    public class Tweener : Tween
    {
        internal Tweener() { }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        internal static float OutQuad(float t) => 1f - (1f - t) * (1f - t);

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            var t = new Tweener { duration = duration };
            t.onStart = () => start = getter();
            t.apply = p => setter(start + (endValue - start) * OutQuad(p));
            return Add(t);
        }

        /// <summary>Advances every tween that existed when the step began by dt (scaled time).</summary>
        internal static void Step(float dt)
        {
            var snapshot = tweens.ToArray();
            try
            {
                foreach (var t in snapshot)
                {
                    if (!t.active) continue;
                    // A throwing setter or callback is logged and the other tweens go on, as in Unity.
                    try { t.Advance(dt); }
                    catch (Exception e) { t.active = false; EngineHost.Report(e); }
                }
            }
            finally
            {
                tweens.RemoveAll(t => !t.active);
            }
        }

        /// <summary>Drops every tween (host reset).</summary>
        internal static void Clear()
        {
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform transform, float endValue, float duration)
        {
            Vector3 start = Vector3.zero, end = Vector3.one * endValue;
            var t = new Tweener { duration = duration, target = transform };
            t.onStart = () => start = transform.localScale;
            t.apply = p => transform.localScale = Vector3.Lerp(start, end, DOTween.OutQuad(p));
            return DOTween.Add(t);
        }

        /// <summary>Random rotations around the start localRotation (about vibrato per second), fading out
        /// linearly with fadeOut; back exactly at the start rotation when done.</summary>
        public static Tweener DOShakeRotation(this Transform transform, float duration, float strength = 90f,
            int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Quaternion start = Quaternion.identity;
            Vector3[] points = null; // offsets in degrees: points[0] and points[n+1] are zero
            var t = new Tweener { duration = duration, target = transform };
            t.onStart = () =>
            {
                start = transform.localRotation;
                int n = Math.Max(2, (int)Math.Ceiling(vibrato * duration));
                points = new Vector3[n + 2];
                Vector3 dir = UnityEngine.Random.onUnitSphere;
                for (int k = 1; k <= n; k++)
                {
                    if (k > 1)
                    {
                        Vector3 next = -dir + UnityEngine.Random.insideUnitSphere * (randomness / 90f);
                        dir = next.sqrMagnitude > 1e-6f ? next.normalized : -dir;
                    }
                    float fade = fadeOut ? 1f - (k - 1f) / n : 1f;
                    points[k] = dir * (strength * fade);
                }
            };
            t.apply = p =>
            {
                if (p >= 1f) { transform.localRotation = start; return; }
                float f = p * (points.Length - 1);
                int i = (int)f;
                Vector3 offset = Vector3.Lerp(points[i], points[i + 1], f - i);
                transform.localRotation = start * Quaternion.Euler(offset);
            };
            return DOTween.Add(t);
        }

        /// <summary>Scale oscillates around the start scale (start + punch * decaying sine), back exactly
        /// at the start scale when done. Elasticity scales the swings below the start.</summary>
        public static Tweener DOPunchScale(this Transform transform, Vector3 punch, float duration,
            int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.one;
            var t = new Tweener { duration = duration, target = transform };
            t.onStart = () => start = transform.localScale;
            t.apply = p =>
            {
                if (p >= 1f) { transform.localScale = start; return; }
                float s = (float)Math.Sin(p * Math.Max(1, vibrato) * Math.PI);
                if (s < 0f) s *= Mathf.Clamp01(elasticity);
                transform.localScale = start + punch * (s * (1f - p));
            };
            return DOTween.Add(t);
        }

        /// <summary>Fades the colour alpha of a Graphic (TextMeshProUGUI, TextMeshPro, Image).</summary>
        public static Tweener DOFade(this UnityEngine.UI.Graphic graphic, float endValue, float duration)
        {
            var t = DOTween.To(() => graphic.color.a, a => { Color c = graphic.color; c.a = a; graphic.color = c; }, endValue, duration);
            t.target = graphic;
            return t;
        }

        public static Tweener DOFade(this CanvasGroup group, float endValue, float duration)
        {
            var t = DOTween.To(() => group.alpha, a => group.alpha = a, endValue, duration);
            t.target = group;
            return t;
        }
    }
}
