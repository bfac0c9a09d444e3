// Stand-in for DOTween's DOTween class and enums (DOTween is not available here): keeps the live tweens and steps them once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public delegate void TweenCallback();

    public static partial class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            EngineHost.FrameUpdate -= Update;
            EngineHost.FrameUpdate += Update;
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
                if (t.active && t.playing) t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            tweens.RemoveAll(t => !t.active);
        }

        internal static TweenerCore<T, T, O> Make<T, O>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add) where O : struct
        {
            return Add(new TweenerCore<T, T, O> { target = target, getter = getter, setter = setter, endValue = end, duration = duration, lerp = lerp, add = add });
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var hit = tweens.FindAll(t => t.active && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)));
            foreach (var t in hit) t.Kill(complete);
            return hit.Count;
        }

        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            foreach (var t in all) t.Kill(complete);
            tweens.Clear();
            return all.Length;
        }

        internal static float EaseValue(Ease e, float t)
        {
            if (e == Ease.Unset) e = Ease.OutQuad;
            if (e == Ease.Linear) return t;
            int i = (int)e - 2, f = i / 3;
            switch (i % 3)
            {
                case 0: return In(f, t);
                case 1: return 1 - In(f, 1 - t);
                default: return t < 0.5f ? In(f, 2 * t) / 2 : 1 - In(f, 2 - 2 * t) / 2;
            }
        }

        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case 1: case 2: case 3: case 4: return (float)Math.Pow(t, family + 1);
                case 5: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case 6: return 1 - (float)Math.Sqrt(1 - t * t);
                case 7: return t <= 0 || t >= 1 ? t : -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1 - OutBounce(1 - t);
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
