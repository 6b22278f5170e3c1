/*
 * Stand-in for DOTween (DG.Tweening; not its code), with only what the game calls: DOTween.To for
 * float, Vector3 and Color, the Transform shortcuts DOScale and DOLocalRotate, SetEase, OnStart,
 * OnUpdate and OnComplete. A tween starts on its first update: it reads its start value, runs
 * OnStart, then each frame moves towards the end value by Time.deltaTime (scaled time) through
 * its ease, runs OnUpdate, and at the end OnComplete. The tweens are run by a hidden updater
 * object made on first use (made again after Player.Reset has destroyed it).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The eases the game uses; OutQuad is the default.</summary>
    public enum Ease { OutQuad, InOutCubic }

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool started;
        internal TweenCallback onStart, onUpdate, onComplete;
        /// <summary>Reads the start value.</summary>
        internal Action begin;
        /// <summary>Sets the value at an eased fraction (0..1) of the way.</summary>
        internal Action<float> apply;

        /// <summary>Moves the tween on by dt; false once it has completed.</summary>
        internal bool Advance(float dt)
        {
            if (!started)
            {
                started = true;
                begin();
                onStart?.Invoke();
            }
            elapsed += dt;
            float f = duration > 0f ? Mathf.Min(elapsed / duration, 1f) : 1f;
            apply(Eased(f));
            onUpdate?.Invoke();
            if (f < 1f) return true;
            onComplete?.Invoke();
            return false;
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InOutCubic:
                    if (t < 0.5f) return 4f * t * t * t;
                    float u = 2f * t - 2f;
                    return 0.5f * u * u * u + 1f;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        internal static Tweener Play(float duration, Action begin, Action<float> apply)
        {
            var t = new Tweener { duration = duration, begin = begin, apply = apply };
            TweenRunner.Add(t);
            return t;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return To(getter, setter, endValue, duration, Mathf.Lerp);
        }
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return To(getter, setter, endValue, duration, Vector3.Lerp);
        }
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return To(getter, setter, endValue, duration, Color.Lerp);
        }

        static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            return Tweener.Play(duration, () => start = getter(), f => setter(lerp(start, endValue, f)));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration);
        }

        /// <summary>Turns each angle the short way round to the end angles.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero, by = Vector3.zero;
            return Tweener.Play(duration, () =>
            {
                from = target.localEulerAngles;
                by = new Vector3(Turn(from.x, endValue.x), Turn(from.y, endValue.y), Turn(from.z, endValue.z));
            }, f => target.localEulerAngles = from + by * f);
        }

        static float Turn(float from, float to)
        {
            return ((to - from) % 360f + 540f) % 360f - 180f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    /// <summary>The hidden updater: moves every running tween on once a frame. A tween whose
    /// value or callback throws is logged and dropped.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner current;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (current == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                current = go.AddComponent<TweenRunner>();
            }
            current.tweens.Add(t);
        }

        void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                bool running = false;
                Lifecycle.Guard(() => running = t.Advance(Time.deltaTime));
                if (!running) tweens.Remove(t);
            }
        }
    }
}
