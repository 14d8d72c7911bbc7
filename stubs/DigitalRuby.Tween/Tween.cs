// Working replacement for DigitalRuby.Tween (GameObject.Tween, TweenFactory.Tween, ITween, TweenScaleFunctions), written from its callers.
// Tweens step with the frame loop in the Update of one hidden DontDestroyOnLoad runner. A tween whose key is a string starting with
// "unscaled_" advances by Time.unscaledDeltaTime, any other by Time.deltaTime. A tween on a GameObject pauses while the object is
// inactive unless ForceUpdate is set, and stops without callbacks once the object is destroyed. A new tween under the same key
// (and the same GameObject) replaces the running one without calling its completion.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
    public interface ITween
    {
        object Key { get; }
        float CurrentProgress { get; }
        bool ForceUpdate { get; set; }
        bool IsRunning { get; }
        /// <summary>
        /// This Stop takes no argument and always ends the tween without its completion callback.
        /// The library's ITween.Stop instead takes a TweenStopBehavior, which can also complete the
        /// tween. This interface also has no Pause or Resume, which the library's ITween has.
        /// </summary>
        void Stop();
    }

    public interface ITween<T> : ITween where T : struct
    {
        T CurrentValue { get; }
    }

    internal abstract class TweenBase : ITween
    {
        public object Key { get; protected set; }
        internal GameObject GameObject;
        public float CurrentProgress { get; protected set; }
        public bool ForceUpdate { get; set; }
        public bool IsRunning { get; internal set; } = true;
        internal bool hasOwner, unscaled;
        internal float duration, elapsed;

        public void Stop()
        {
            IsRunning = false;
            TweenRunner.tweens.Remove(this);
        }

        internal void Step()
        {
            if (!IsRunning)
            {
                return;
            }
            if (hasOwner && GameObject == null)
            {
                Stop();
                return;
            }
            if (hasOwner && !ForceUpdate && !GameObject.activeInHierarchy)
            {
                return;
            }
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            CurrentProgress = duration <= 0f ? 1f : Math.Clamp(elapsed / duration, 0f, 1f);
            Apply();
            if (IsRunning && CurrentProgress >= 1f)
            {
                Stop();
                Complete();
            }
        }

        protected abstract void Apply();
        protected abstract void Complete();
    }

    internal sealed class ValueTween<T> : TweenBase, ITween<T> where T : struct
    {
        private readonly T start, end;
        public T CurrentValue { get; private set; }
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<float, float> scaleFunc;
        private readonly Action<ITween<T>> progress, completion;

        public ValueTween(GameObject owner, object key, T start, T end, float duration, Func<float, float> scaleFunc, Action<ITween<T>> progress, Action<ITween<T>> completion, Func<T, T, float, T> lerp)
        {
            GameObject = owner;
            hasOwner = owner != null;
            Key = key;
            unscaled = key is string s && s.StartsWith("unscaled_", StringComparison.Ordinal);
            this.start = CurrentValue = start;
            this.end = end;
            this.duration = duration;
            this.scaleFunc = scaleFunc ?? TweenScaleFunctions.Linear;
            this.progress = progress;
            this.completion = completion;
            this.lerp = lerp;
        }

        protected override void Apply()
        {
            CurrentValue = lerp(start, end, scaleFunc(CurrentProgress));
            progress?.Invoke(this);
        }

        protected override void Complete() => completion?.Invoke(this);
    }

    internal class TweenRunner : MonoBehaviour
    {
        internal static readonly List<TweenBase> tweens = new List<TweenBase>();
        private static TweenRunner instance;

        internal static ITween<T> Start<T>(GameObject owner, object key, T start, T end, float duration, Func<float, float> scaleFunc, Action<ITween<T>> progress, Action<ITween<T>> completion, Func<T, T, float, T> lerp) where T : struct
        {
            if (!instance)
            {
                // A new runner (first use, or after the old one was destroyed) starts with no tweens.
                tweens.Clear();
                GameObject runnerObject = new GameObject("DigitalRuby.Tween runner");
                DontDestroyOnLoad(runnerObject);
                instance = runnerObject.AddComponent<TweenRunner>();
            }
            foreach (TweenBase old in tweens.ToArray())
            {
                if (Equals(old.Key, key) && old.hasOwner == (owner != null) && (owner == null || ReferenceEquals(old.GameObject, owner)))
                {
                    old.Stop();
                }
            }
            ValueTween<T> tween = new ValueTween<T>(owner, key, start, end, duration, scaleFunc, progress, completion, lerp);
            tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (TweenBase tween in tweens.ToArray())
            {
                tween.Step();
            }
        }
    }

    internal static class Lerps
    {
        internal static readonly Func<float, float, float, float> Float = (a, b, t) => a + (b - a) * t;
        internal static readonly Func<Vector2, Vector2, float, Vector2> Vec2 = (a, b, t) => a + (b - a) * t;
        internal static readonly Func<Vector3, Vector3, float, Vector3> Vec3 = (a, b, t) => a + (b - a) * t;
        internal static readonly Func<Quaternion, Quaternion, float, Quaternion> Quat = (a, b, t) => Quaternion.Lerp(a, b, t);
    }

    public static class GameObjectTweenExtensions
    {
        public static ITween<float> Tween(this GameObject obj, object key, float start, float end, float duration, Func<float, float> scaleFunc, Action<ITween<float>> progress, Action<ITween<float>> completion = null) =>
            TweenRunner.Start(obj, key, start, end, duration, scaleFunc, progress, completion, Lerps.Float);

        public static ITween<Vector2> Tween(this GameObject obj, object key, Vector2 start, Vector2 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector2>> progress, Action<ITween<Vector2>> completion = null) =>
            TweenRunner.Start(obj, key, start, end, duration, scaleFunc, progress, completion, Lerps.Vec2);

        public static ITween<Vector3> Tween(this GameObject obj, object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion = null) =>
            TweenRunner.Start(obj, key, start, end, duration, scaleFunc, progress, completion, Lerps.Vec3);

        public static ITween<Quaternion> Tween(this GameObject obj, object key, Quaternion start, Quaternion end, float duration, Func<float, float> scaleFunc, Action<ITween<Quaternion>> progress, Action<ITween<Quaternion>> completion = null) =>
            TweenRunner.Start(obj, key, start, end, duration, scaleFunc, progress, completion, Lerps.Quat);
    }

    public static class TweenFactory
    {
        public static ITween<float> Tween(object key, float start, float end, float duration, Func<float, float> scaleFunc, Action<ITween<float>> progress, Action<ITween<float>> completion = null) =>
            TweenRunner.Start(null, key, start, end, duration, scaleFunc, progress, completion, Lerps.Float);

        public static ITween<Vector2> Tween(object key, Vector2 start, Vector2 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector2>> progress, Action<ITween<Vector2>> completion = null) =>
            TweenRunner.Start(null, key, start, end, duration, scaleFunc, progress, completion, Lerps.Vec2);

        public static ITween<Vector3> Tween(object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion = null) =>
            TweenRunner.Start(null, key, start, end, duration, scaleFunc, progress, completion, Lerps.Vec3);

        public static ITween<Quaternion> Tween(object key, Quaternion start, Quaternion end, float duration, Func<float, float> scaleFunc, Action<ITween<Quaternion>> progress, Action<ITween<Quaternion>> completion = null) =>
            TweenRunner.Start(null, key, start, end, duration, scaleFunc, progress, completion, Lerps.Quat);

        // Test API: the tweens still running.
        public static int RunningCount => TweenRunner.tweens.Count;
    }

    public static class TweenScaleFunctions
    {
        private const float HalfPi = MathF.PI / 2f;

        public static readonly Func<float, float> Linear = t => t;
        public static readonly Func<float, float> QuadraticEaseIn = t => t * t;
        public static readonly Func<float, float> QuadraticEaseOut = t => t * (2f - t);
        public static readonly Func<float, float> QuadraticEaseInOut = t => t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
        public static readonly Func<float, float> CubicEaseIn = t => t * t * t;
        public static readonly Func<float, float> CubicEaseOut = t => (t - 1f) * (t - 1f) * (t - 1f) + 1f;
        public static readonly Func<float, float> CubicEaseInOut = t => t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
        public static readonly Func<float, float> QuarticEaseIn = t => t * t * t * t;
        public static readonly Func<float, float> QuarticEaseOut = t => 1f - (t - 1f) * (t - 1f) * (t - 1f) * (t - 1f);
        public static readonly Func<float, float> QuarticEaseInOut = t => t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (t - 1f) * (t - 1f) * (t - 1f) * (t - 1f);
        public static readonly Func<float, float> SineEaseIn = t => 1f - MathF.Cos(t * HalfPi);
        public static readonly Func<float, float> SineEaseOut = t => MathF.Sin(t * HalfPi);
        public static readonly Func<float, float> SineEaseInOut = t => 0.5f * (1f - MathF.Cos(t * MathF.PI));
    }
}
