// Stand-in for DOTween (DG.Tweening): tweens and sequences that really run. A hidden component
// advances them each frame by deltaTime (delay, ease, loops), sets the value through the setter
// and fires the callbacks that the code hooks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum UpdateType { Normal, Late, Fixed, Manual }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        public float timeScale = 1f;
        public object id;
        public object target;
        public TweenCallback onComplete, onUpdate, onKill, onStart, onPlay, onPause, onRewind, onStepComplete;
        internal bool active = true, playing = true, autoKill = true, startupDone, started, completed, backwards;
        internal bool independentUpdate, speedBased, relative;
        internal UpdateType updateType = UpdateType.Normal;
        internal float delay, elapsedDelay, duration, fullPosition;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = DOTween.defaultEaseType;
        internal float overshootOrAmplitude = 1.70158f, period;
        internal Sequence owner;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        /// <summary>Takes the start value from the target, the first time the tween plays after its delay.</summary>
        internal abstract void Startup();

        /// <summary>Sets the value for a position inside one loop (0..duration), loop index given.</summary>
        internal abstract void Apply(float loopPosition, int loop);

        internal void Tick(float dt)
        {
            if (!active || !playing) return;
            dt *= timeScale;
            if (!backwards && elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            GotoFull(fullPosition + (backwards ? -dt : dt));
        }

        internal void GotoFull(float to)
        {
            if (!active) return;
            if (!startupDone)
            {
                startupDone = true;
                Startup();
                if (speedBased && duration > 0f) duration = SpeedToDuration(duration);
            }
            if (!started && to > 0f || !started && duration == 0f)
            {
                started = true;
                onStart?.Invoke();
            }
            float total = FullDuration;
            float from = fullPosition;
            fullPosition = Mathf.Clamp(to, 0f, total);
            if (fullPosition < total) completed = false;
            int loop; float pos;
            if (duration <= 0f) { loop = loops < 0 ? 0 : loops - 1; pos = 0f; }
            else if (fullPosition >= total) { loop = loops - 1; pos = duration; }
            else { loop = (int)(fullPosition / duration); pos = fullPosition - loop * duration; }
            if (!IsTargetAlive()) { Kill(false); return; }
            Apply(pos, loop);
            if (!active) return;
            if (duration > 0f)
            {
                int stepsBefore = (int)(from / duration), stepsNow = (int)(fullPosition / duration);
                for (int i = stepsBefore; i < stepsNow && active; i++) onStepComplete?.Invoke();
            }
            onUpdate?.Invoke();
            if (!active) return;
            if (!backwards && fullPosition >= total && !completed)
            {
                completed = true;
                if (duration <= 0f) onStepComplete?.Invoke();
                onComplete?.Invoke();
                if (owner == null && autoKill && active) Kill(false);
                else playing = owner != null && playing;
            }
            else if (backwards && fullPosition <= 0f && owner == null)
            {
                playing = false;
                onRewind?.Invoke();
            }
        }

        internal virtual float SpeedToDuration(float speed) { return speed; }

        bool IsTargetAlive()
        {
            return !(target is UnityEngine.Object o) || o;
        }

        internal float Eased(float pos)
        {
            return EaseManager.Evaluate(ease, pos, duration, overshootOrAmplitude, period);
        }

        /// <summary>The position inside a loop, read backwards on the odd loops of a yoyo.</summary>
        internal float LoopPosition(float pos, int loop)
        {
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - pos : pos;
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete && !completed)
            {
                backwards = false;
                if (!float.IsInfinity(FullDuration)) GotoFull(FullDuration);
                if (!active) return;
            }
            if (this is Sequence seq) seq.KillChildren();
            active = false;
            playing = false;
            DOTween.Remove(this);
            onKill?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;
        /// <summary>
        /// DOTween's defaultAutoPlay is an AutoPlay enum that picks tweens, sequences, both or
        /// none; here it is one bool for all of them.
        /// </summary>
        public static bool defaultAutoPlay = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static float timeScale = 1f;
        public static bool useSafeMode = true;

        internal static void Add(Tween t)
        {
            t.ease = defaultEaseType;
            t.autoKill = defaultAutoKill;
            t.playing = defaultAutoPlay;
            tweens.Add(t);
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        /// <summary>
        /// Only the runner calls this, so tweens set to UpdateType.Manual never advance here;
        /// DOTween advances them with DOTween.ManualUpdate.
        /// </summary>
        internal static void Update(UpdateType type, float scaled, float unscaled)
        {
            foreach (var t in tweens.ToArray())
                if (t.updateType == type && t.owner == null && t.active)
                    t.Tick((t.independentUpdate ? unscaled : scaled) * timeScale);
        }

        /// <summary>
        /// This stub ignores the arguments and gives null, whereas DOTween applies the settings and
        /// gives an object to chain capacity settings on.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { return null; }
        /// <summary>
        /// Does nothing here; DOTween sets aside room for that many tweens and sequences.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

        public static Core.TweenerCore<float, float, Plugins.Options.FloatOptions> To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        { return Core.TweenerCore<float, float, Plugins.Options.FloatOptions>.Make(getter, setter, endValue, duration, Mathf.LerpUnclamped, (a, b) => a + b, (a, b) => Mathf.Abs(b - a)); }

        public static Core.TweenerCore<int, int, Plugins.Options.NoOptions> To(Core.DOGetter<int> getter, Core.DOSetter<int> setter, int endValue, float duration)
        { return Core.TweenerCore<int, int, Plugins.Options.NoOptions>.Make(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), (a, b) => a + b, (a, b) => Math.Abs(b - a)); }

        public static Core.TweenerCore<long, long, Plugins.Options.NoOptions> To(Core.DOGetter<long> getter, Core.DOSetter<long> setter, long endValue, float duration)
        { return Core.TweenerCore<long, long, Plugins.Options.NoOptions>.Make(getter, setter, endValue, duration, (a, b, t) => (long)Math.Round(a + (b - a) * (double)t), (a, b) => a + b, (a, b) => Math.Abs(b - a)); }

        public static Core.TweenerCore<Vector2, Vector2, Plugins.Options.VectorOptions> To(Core.DOGetter<Vector2> getter, Core.DOSetter<Vector2> setter, Vector2 endValue, float duration)
        { return Core.TweenerCore<Vector2, Vector2, Plugins.Options.VectorOptions>.Make(getter, setter, endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b, (a, b) => (b - a).magnitude); }

        public static Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> To(Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration)
        { return Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>.Make(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b, (a, b) => (b - a).magnitude); }

        public static Core.TweenerCore<Color, Color, Plugins.Options.ColorOptions> To(Core.DOGetter<Color> getter, Core.DOSetter<Color> setter, Color endValue, float duration)
        { return Core.TweenerCore<Color, Color, Plugins.Options.ColorOptions>.Make(getter, setter, endValue, duration, Color.LerpUnclamped, (a, b) => a + b, (a, b) => 1f); }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.owner == null && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) { t.Kill(complete); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = tweens.Count;
            foreach (var t in tweens.ToArray()) if (t.owner == null) t.Kill(complete);
            return n;
        }

        public static int Complete(object targetOrId) { return Kill(targetOrId, true); }
        /// <summary>
        /// Paused tweens don't count here, whereas DOTween's IsTweening counts any active tween
        /// unless it is asked to check that the tween is playing.
        /// </summary>
        public static bool IsTweening(object targetOrId) { return tweens.Exists(t => t.playing && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))); }
        public static int TotalPlayingTweens() { return tweens.FindAll(t => t.playing).Count; }
    }

    public interface IDOTweenInit { }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    /// <summary>The hidden object whose updates advance the tweens.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        void Update() { DOTween.Update(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime); }
        void LateUpdate() { DOTween.Update(UpdateType.Late, Time.deltaTime, Time.unscaledDeltaTime); }
        void FixedUpdate() { DOTween.Update(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime); }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue, changeValue;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        public TPlugOptions plugOptions;
        Func<T2, T2, float, T2> lerp;
        Func<T2, T2, T2> add;
        Func<T2, T2, float> distance;
        internal Func<float, T2> custom;

        internal static TweenerCore<T1, T2, TPlugOptions> Make(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T2, T2, float, T2> lerp, Func<T2, T2, T2> add, Func<T2, T2, float> distance)
        {
            var t = new TweenerCore<T1, T2, TPlugOptions> { getter = getter, setter = setter, endValue = endValue, duration = Math.Max(0f, duration), lerp = lerp, add = add, distance = distance };
            DOTween.Add(t);
            return t;
        }

        internal override void Startup()
        {
            startValue = (T2)(object)getter();
            if (relative) endValue = add(startValue, endValue);
        }

        internal override float SpeedToDuration(float speed) { return speed > 0f ? distance(startValue, endValue) / speed : 0f; }

        internal override void Apply(float loopPosition, int loop)
        {
            float eased = Eased(LoopPosition(loopPosition, loop));
            if (loopType == LoopType.Incremental) eased += loop;
            T2 value = custom != null ? custom(eased) : lerp(startValue, endValue, eased);
            try { setter((T1)(object)value); }
            catch (NullReferenceException) when (DOTween.useSafeMode) { Kill(false); }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { public bool snapping; }
    public struct VectorOptions { public bool snapping; }
    public struct ColorOptions { public bool alphaOnly; }
    public struct QuaternionOptions { public RotateMode rotateMode; }
    public struct NoOptions { }
}
