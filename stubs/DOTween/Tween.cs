// Stand-in for DOTween's Tween / Tweener / TweenerCore and their chained settings (DOTween is not available here): a tween runs on the simulated clock.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, delayLeft, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true, isRelative, unscaled, active = true, playing = true, started, complete;
        internal TweenCallback onComplete;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal virtual void Startup() { }
        internal abstract void Apply(float p, int loop);

        internal void Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null) { active = false; return; }
            if (delayLeft > 0) { delayLeft -= dt; if (delayLeft > 0) return; dt = -delayLeft; delayLeft = 0; }
            Goto(elapsed + dt, true);
        }

        internal void Goto(float t, bool fire)
        {
            if (!started) { started = true; Startup(); }
            float full = FullDuration;
            elapsed = Math.Max(0, Math.Min(t, full));
            int loop = duration > 0 ? (int)(elapsed / duration) : Math.Max(loops, 1);
            float p = duration > 0 ? elapsed / duration - loop : 1;
            if (loops >= 0 && loop >= loops) { loop = loops - 1; p = 1; }
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p, loop);
            if (!fire) { complete = elapsed >= full; return; }
            if (elapsed < full) { complete = false; return; }
            if (complete) return;
            complete = true;
            playing = false;
            onComplete?.Invoke();
            if (autoKill) Kill();
        }

        internal void DoRewind()
        {
            delayLeft = delay;
            if (started) Goto(0, false);
            playing = false;
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && loops >= 0) Goto(FullDuration, true);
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
        public static void Play(this Tween t) { if (t.active) t.playing = true; }
        public static void Pause(this Tween t) { t.playing = false; }
        public static void Restart(this Tween t) { if (!t.active) return; t.DoRewind(); t.playing = true; }
        public static void Complete(this Tween t) { if (t.active && t.loops >= 0) t.Goto(t.FullDuration, true); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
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

        internal override void Apply(float p, int loop)
        {
            setter(lerp(startValue, endValue, (loopType == LoopType.Incremental ? loop : 0) + DOTween.EaseValue(ease, p)));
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
