// Stand-in for DOTween's Tween / Tweener / TweenerCore and their chained settings (DOTween is not available here): a tween runs on the simulated clock.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative, active = true, playing = true, started, complete;
        internal TweenCallback onComplete;

        internal virtual void Startup() { }
        internal abstract void Apply(float p);

        internal void Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null) { active = false; return; }
            Goto(elapsed + dt, true);
        }

        internal void Goto(float t, bool fire)
        {
            if (!started) { started = true; Startup(); }
            elapsed = Math.Max(0, Math.Min(t, duration));
            Apply(duration > 0 ? elapsed / duration : 1);
            if (!fire) { complete = elapsed >= duration; return; }
            if (elapsed < duration) { complete = false; return; }
            if (complete) return;
            complete = true;
            playing = false;
            onComplete?.Invoke();
            Kill();
        }

        internal void DoRewind()
        {
            if (started) Goto(0, false);
            playing = false;
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Goto(duration, true);
            if (!active) return;
            active = false;
            playing = false;
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom(bool relative);
    }

    public static class TweenExtensions
    {
        public static void Pause(this Tween t) { t.playing = false; }
        /// <summary>
        /// Restart here takes no arguments and, with no delays in this stub, only rewinds and
        /// plays; DOTween's Restart takes includeDelay and changeDelayTo and can replay a tween's
        /// start delay.
        /// </summary>
        public static void Restart(this Tween t) { if (!t.active) return; t.DoRewind(); t.playing = true; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener { t.SetFrom(isRelative); return t; }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T1 startValue, endValue;
        internal Func<T1, T1, float, T1> lerp;
        internal Func<T1, T1, T1> add;
        bool valuesSet;

        internal override void Startup()
        {
            if (valuesSet) return;
            valuesSet = true;
            startValue = getter();
            if (isRelative) endValue = add(startValue, endValue);
        }

        internal override void Apply(float p)
        {
            setter(lerp(startValue, endValue, DOTween.EaseValue(ease, p)));
        }

        internal override void SetFrom(bool relative)
        {
            T1 current = getter();
            startValue = relative ? add(current, endValue) : endValue;
            endValue = current;
            valuesSet = true;
            setter(startValue);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
}
