// Stand-in for DOTween Pro's DOTweenAnimation component (DOTween is not available here): builds one tween on its own object from its inspector fields.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Fade, PunchPosition, PunchScale, ShakePosition }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public DOTweenAnimationType animationType;
        public float duration = 1;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool autoPlay = true, autoKill = true, isRelative, isFrom, isIndependentUpdate;
        public float endValueFloat;
        public Vector3 endValueV3;
        public int optionalInt0 = 10;
        public float optionalFloat0 = 1;
        public bool optionalBool0;
        public bool hasOnComplete;
        public UnityEvent onComplete = new UnityEvent();
        Tween tween;

        void Start()
        {
            CreateTween();
            if (!autoPlay && tween != null) tween.Pause();
        }

        public void DORestartById(string id)
        {
            foreach (var a in GetComponents<DOTweenAnimation>())
                if (a.id == id) a.DORestart();
        }

        public void DORestart()
        {
            if (tween == null || tween.target != (object)this || !tween.active) { CreateTween(); return; }
            tween.duration = duration;
            tween.Restart();
        }

        void CreateTween()
        {
            var tr = transform;
            Tween t;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: t = ShortcutExtensions.V3(this, () => tr.position, v => tr.position = v, endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove: t = ShortcutExtensions.V3(this, () => tr.localPosition, v => tr.localPosition = v, endValueV3, duration); break;
                case DOTweenAnimationType.Rotate:
                    t = ShortcutExtensions.V3(this, () => tr.eulerAngles, v => tr.eulerAngles = v, endValueV3, duration, ShortcutExtensions.RotateLerp(RotateMode.Fast)); break;
                case DOTweenAnimationType.LocalRotate:
                    t = ShortcutExtensions.V3(this, () => tr.localEulerAngles, v => tr.localEulerAngles = v, endValueV3, duration, ShortcutExtensions.RotateLerp(RotateMode.Fast)); break;
                case DOTweenAnimationType.Scale: t = ShortcutExtensions.V3(this, () => tr.localScale, v => tr.localScale = v, endValueV3, duration); break;
                case DOTweenAnimationType.Fade: t = Fade(); break;
                case DOTweenAnimationType.PunchPosition:
                    t = ShortcutExtensions.V3(this, () => tr.localPosition, v => tr.localPosition = v, Vector3.zero, duration,
                        ShortcutExtensions.PunchLerp(endValueV3, optionalInt0, optionalFloat0)); break;
                case DOTweenAnimationType.PunchScale:
                    t = ShortcutExtensions.V3(this, () => tr.localScale, v => tr.localScale = v, Vector3.zero, duration,
                        ShortcutExtensions.PunchLerp(endValueV3, optionalInt0, optionalFloat0)); break;
                case DOTweenAnimationType.ShakePosition: t = ShortcutExtensions.Shake(tr, duration, endValueV3, optionalInt0, optionalBool0); break;
                default: return;
            }
            t.target = this;
            t.SetEase(easeType).SetLoops(loops, loopType).SetDelay(delay).SetAutoKill(autoKill).SetRelative(isRelative).SetUpdate(isIndependentUpdate)
                .OnComplete(() => { if (hasOnComplete) onComplete.Invoke(); });
            if (isFrom) ((Tweener)t).From(isRelative);
            tween = t;
        }

        Tween Fade()
        {
            var group = GetComponent<CanvasGroup>();
            if (group != null) return ShortcutExtensions.F(this, () => group.alpha, a => group.alpha = a, endValueFloat, duration);
            var graphic = GetComponent<Graphic>();
            if (graphic != null) return ShortcutExtensions.F(this, () => graphic.color.a, a => { var c = graphic.color; c.a = a; graphic.color = c; }, endValueFloat, duration);
            return GetComponent<SpriteRenderer>().DOFade(endValueFloat, duration);
        }
    }
}
