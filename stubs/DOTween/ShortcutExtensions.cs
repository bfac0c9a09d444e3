// Stand-in for DOTween's shortcut extensions (DOTween is not available here): the DO* calls src makes on Transform and SpriteRenderer.
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3 end, float duration, Func<Vector3, Vector3, float, Vector3> lerp = null)
        {
            return DOTween.Make<Vector3, VectorOptions>(target, getter, setter, end, duration, lerp ?? ((a, b, x) => a + (b - a) * x), (a, b) => a + b);
        }

        internal static TweenerCore<float, float, FloatOptions> F(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            return DOTween.Make<float, FloatOptions>(target, getter, setter, end, duration, (a, b, x) => a + (b - a) * x, (a, b) => a + b);
        }

        static float Wrap(float d) { return ((d % 360) + 540) % 360 - 180; }

        internal static Func<Vector3, Vector3, float, Vector3> RotateLerp(RotateMode mode)
        {
            if (mode != RotateMode.Fast) return null;
            return (a, b, x) => a + new Vector3(Wrap(b.x - a.x), Wrap(b.y - a.y), Wrap(b.z - a.z)) * x;
        }

        internal static Func<Vector3, Vector3, float, Vector3> PunchLerp(Vector3 punch, int vibrato, float elasticity)
        {
            return (a, b, x) =>
            {
                float s = (float)Math.Sin(x * Math.PI * vibrato) * (1 - x);
                return a + punch * (s < 0 ? s * elasticity : s);
            };
        }

        internal static Tweener Shake(Transform target, float duration, Vector3 strength, int vibrato, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var pts = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
                pts[i] = new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y,
                    UnityEngine.Random.Range(-1f, 1f) * strength.z) * (fadeOut ? 1 - (float)i / n : 1);
            return V3(target, () => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, (a, b, x) =>
            {
                float s = Math.Max(0, Math.Min(x, 1)) * n;
                int i = Math.Min((int)s, n - 1);
                return a + pts[i] + (pts[i + 1] - pts[i]) * (s - i);
            });
        }

        /// <summary>
        /// snapping is ignored in this stub, unlike DOTween, where true rounds the tweened values
        /// to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, v => { var p = target.position; p.y = v.y; target.position = p; }, new Vector3(0, endValue, 0), duration);
        }

        /// <summary>
        /// As in DOMoveY, snapping is ignored here, while DOTween rounds to whole numbers when it
        /// is true.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, v => { var p = target.position; p.z = v.z; target.position = p; }, new Vector3(0, 0, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return V3(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, RotateLerp(mode));
        }

        /// <summary>
        /// snapping is ignored in this stub, unlike DOTween, where true snaps the punched position
        /// to whole numbers.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return V3(target, () => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, PunchLerp(punch, vibrato, elasticity));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration, PunchLerp(punch, vibrato, elasticity));
        }

        /// <summary>
        /// randomness and snapping are ignored here: Shake draws each axis on its own. DOTween uses
        /// randomness as the angle each new shake direction may turn, so 0 shakes along a single
        /// direction, and uses snapping to round to whole numbers.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true)
        {
            return Shake(target, duration, new Vector3(strength, strength, strength), vibrato, fadeOut);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return F(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }
    }
}
