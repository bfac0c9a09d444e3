// Stand-in for DOTween's Sequence (DOTween is not available here): tweens and callbacks placed on one timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        class Item { public float at; public Tween tween; public TweenCallback callback; }
        readonly List<Item> items = new List<Item>();
        float lastAt, prevTime = -1;
        int prevLoop;

        internal Sequence() { ease = Ease.Linear; }

        Sequence Put(float at, Tween t, TweenCallback callback)
        {
            lastAt = at;
            duration = Math.Max(duration, at);
            if (t != null)
            {
                DOTween.Remove(t);
                t.autoKill = false;
                duration = Math.Max(duration, at + t.delay + t.FullDuration);
            }
            items.Add(new Item { at = at, tween = t, callback = callback });
            return this;
        }

        public Sequence Append(Tween t) { return Put(duration, t, null); }
        public Sequence Join(Tween t) { return Put(lastAt, t, null); }
        public Sequence Insert(float atPosition, Tween t) { return Put(atPosition, t, null); }
        public Sequence AppendInterval(float interval) { lastAt = duration; duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { return Put(duration, null, callback); }
        public Sequence InsertCallback(float atPosition, TweenCallback callback) { return Put(atPosition, null, callback); }

        internal override void Apply(float p, int loop)
        {
            if (loop > prevLoop && loopType != LoopType.Yoyo) { Run(duration); Run(0); }
            prevLoop = loop;
            Run(DOTween.EaseValue(ease, p) * duration);
        }

        void Run(float time)
        {
            bool back = time < prevTime;
            for (int k = 0; k < items.Count; k++)
            {
                var it = items[back ? items.Count - 1 - k : k];
                var t = it.tween;
                if (t == null) { if (!back && it.at > prevTime && it.at <= time) it.callback?.Invoke(); continue; }
                if (t.target is UnityEngine.Object o && o == null) continue;
                float local = time - it.at - t.delay;
                if (local < 0 && !t.started) continue;
                local = Math.Max(0, Math.Min(local, t.FullDuration));
                if (!t.started || local != t.elapsed) t.Goto(local, !back);
            }
            prevTime = back && time <= 0 ? -1 : time;
        }
    }

    public static partial class DOTween
    {
        public static Sequence Sequence() { return Add(new Sequence()); }
    }
}
