// Stand-in for DOTween (DG.Tweening): sequences, which place tweens, intervals and callbacks on
// one timeline and run them as it advances.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        class Item { public Tween tween; public TweenCallback callback; public float at; }
        readonly List<Item> items = new List<Item>();
        float lastAppendAt, lastPosition = -1f;
        int lastLoop;

        internal Sequence() { ease = Ease.Linear; }

        /// <summary>
        /// Infinite loops on a child stay infinite here and make the sequence endless, whereas
        /// DOTween changes them to one loop.
        /// </summary>
        static float Span(Tween t) { return t.delay + t.FullDuration; }

        void Adopt(Tween t)
        {
            DOTween.Remove(t);
            t.owner = this;
            t.playing = true;
        }

        internal Sequence Place(Tween t, float at)
        {
            Adopt(t);
            items.Add(new Item { tween = t, at = at });
            duration = Mathf.Max(duration, at + Span(t));
            return this;
        }

        internal Sequence AppendTween(Tween t) { lastAppendAt = duration; return Place(t, duration); }
        internal Sequence JoinTween(Tween t) { return Place(t, lastAppendAt); }

        internal Sequence PrependTween(Tween t)
        {
            float span = Span(t);
            foreach (var i in items) i.at += span;
            duration += span;
            lastAppendAt += span;
            return Place(t, 0f);
        }

        internal Sequence AddCallback(TweenCallback cb, float at)
        {
            items.Add(new Item { callback = cb, at = at });
            duration = Mathf.Max(duration, at);
            return this;
        }

        internal void AddInterval(float interval) { duration += interval; }

        internal void KillChildren()
        {
            foreach (var i in items) if (i.tween != null) { i.tween.owner = null; i.tween.Kill(false); }
        }

        internal override void Startup() { }

        internal override void Apply(float loopPosition, int loop)
        {
            // Positions aren't eased here, so SetEase on a sequence does nothing, unlike DOTween,
            // which eases the whole timeline.
            float pos = LoopPosition(loopPosition, loop);
            float prev = loop == lastLoop ? lastPosition : -1f;
            lastLoop = loop;
            lastPosition = pos;
            foreach (var item in items.OrderBy(i => i.at).ToArray())
            {
                if (!active) return;
                if (item.callback != null)
                {
                    if (prev < item.at && item.at <= pos || item.at == 0f && prev < 0f) item.callback();
                    continue;
                }
                Tween t = item.tween;
                float local = pos - item.at - t.delay;
                if (local < 0f)
                {
                    if (t.startupDone) t.GotoFull(0f);
                    continue;
                }
                t.GotoFull(Mathf.Min(local, t.FullDuration));
            }
        }
    }
}
