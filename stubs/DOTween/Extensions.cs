// Stand-in for DOTween (DG.Tweening): the settings and controls that chain on a tween.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.ease = ease; t.overshootOrAmplitude = overshoot; return t; }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { t.ease = ease; t.overshootOrAmplitude = amplitude; t.period = period; return t; }
        /// <summary>
        /// This stub changes the delay and the loops even after a tween has started, whereas
        /// DOTween ignores SetDelay, SetLoops, SetRelative and SetSpeedBased on a tween that is
        /// already running.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetAutoKill<T>(this T t) where T : Tween { t.autoKill = true; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween { t.updateType = updateType; t.independentUpdate = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { t.onRewind = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { return s.AppendTween(t); }
        public static Sequence Join(this Sequence s, Tween t) { return s.JoinTween(t); }
        public static Sequence Prepend(this Sequence s, Tween t) { return s.PrependTween(t); }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return s.Place(t, atPosition); }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.AddInterval(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return s.AddCallback(callback, s.duration); }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { return s.AddCallback(callback, atPosition); }
    }

    public static class TweenExtensions
    {
        // DOTween lets a null tween be killed: there is nothing to kill.
        public static void Kill(this Tween t, bool complete = false) { t?.Kill(complete); }

        public static void Complete(this Tween t)
        {
            if (!t.active || float.IsInfinity(t.FullDuration)) return;
            t.backwards = false;
            t.elapsedDelay = t.delay;
            t.GotoFull(t.FullDuration);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t.active && t.playing) { t.playing = false; t.onPause?.Invoke(); }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.playing && !(t.completed && !t.backwards)) { t.playing = true; t.onPlay?.Invoke(); }
            return t;
        }

        public static void PlayForward(this Tween t) { if (!t.active) return; t.backwards = false; t.Play(); }

        public static void PlayBackwards(this Tween t)
        {
            if (!t.active) return;
            t.backwards = true;
            if (t.fullPosition > 0f) { t.playing = true; t.onPlay?.Invoke(); }
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (!t.active) return;
            if (t.startupDone) t.GotoFull(0f);
            t.completed = false;
            t.playing = false;
            if (includeDelay) t.elapsedDelay = 0f;
            t.onRewind?.Invoke();
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!t.active) return;
            t.Rewind(includeDelay);
            t.backwards = false;
            t.playing = true;
            t.onPlay?.Invoke();
        }

        /// <summary>Gives the tween back, as the code chains a call on it.</summary>
        public static T Goto<T>(this T t, float to, bool andPlay = false) where T : Tween
        {
            if (!t.active) return t;
            t.elapsedDelay = t.delay;
            // As DOTween's Goto, it fires no completion and doesn't kill the tween at its end.
            if (to >= t.FullDuration) t.completed = true;
            t.GotoFull(to);
            t.playing = andPlay && t.active;
            return t;
        }

        public static void TogglePause(this Tween t) { if (t.playing) t.Pause(); else t.Play(); }
        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t.active && t.playing; }
        public static bool IsComplete(this Tween t) { return t.completed; }
        public static bool IsBackwards(this Tween t) { return t.backwards; }
        public static float Duration(this Tween t, bool includeLoops = true) { return includeLoops ? t.FullDuration : t.duration; }
        public static float Delay(this Tween t) { return t.delay; }
        public static float Elapsed(this Tween t, bool includeLoops = true) { return includeLoops ? t.fullPosition : t.fullPosition % Mathf.Max(t.duration, 1e-6f); }
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true) { return t.duration <= 0f ? 1f : t.Elapsed(includeLoops) / t.Duration(includeLoops); }

        public static Tweener DOTimeScale(this Tween t, float endValue, float duration)
        {
            return DOTween.To(() => t.timeScale, x => t.timeScale = x, endValue, duration).SetTarget(t);
        }
    }
}
