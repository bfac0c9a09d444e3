// Stand-in for DOTween's DOTween class and enums (DOTween is not available here): keeps the live tweens and steps them once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// Only six of DOTween's many eases exist here, so code naming any other ease will not compile
    /// against this stub.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, OutCubic, OutElastic }

    /// <summary>
    /// DOTween also has WorldAxisAdd and LocalAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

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

        static void Update()
        {
            foreach (var t in tweens.ToArray())
                if (t.active && t.playing) t.Step(Time.deltaTime);
            tweens.RemoveAll(t => !t.active);
        }

        internal static TweenerCore<T, T, O> Make<T, O>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add) where O : struct
        {
            return Add(new TweenerCore<T, T, O> { target = target, getter = getter, setter = setter, endValue = end, duration = duration, lerp = lerp, add = add });
        }

        internal static float EaseValue(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return (float)Math.Pow(t, 2);
                case Ease.OutCubic: return 1 - (float)Math.Pow(1 - t, 3);
                case Ease.OutElastic: return 1 - InElastic(1 - t);
                default: return 1 - (float)Math.Pow(1 - t, 2);
            }
        }

        static float InElastic(float t) =>
            t <= 0 || t >= 1 ? t : -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
    }
}
