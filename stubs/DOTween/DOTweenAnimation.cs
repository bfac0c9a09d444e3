// Stand-in for DOTween Pro's DOTweenAnimation component (DOTween is not available here): builds one tween on its own object from its inspector fields.
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType { None, ShakePosition }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public DOTweenAnimationType animationType;
        public float duration = 1;
        public bool autoPlay = true;
        public Vector3 endValueV3;
        public int optionalInt0 = 10;
        public bool optionalBool0;
        Tween tween;

        void Start()
        {
            RecreateTween();
        }

        // Kills the built tween and builds it anew from the current fields, paused unless autoPlay.
        public void RecreateTween()
        {
            if (tween != null) tween.Kill();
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
            tween.Restart();
        }

        void CreateTween()
        {
            var tr = transform;
            Tween t;
            switch (animationType)
            {
                case DOTweenAnimationType.ShakePosition: t = ShortcutExtensions.Shake(tr, duration, endValueV3, optionalInt0, optionalBool0); break;
                default: return;
            }
            t.target = this;
            tween = t;
        }
    }
}
