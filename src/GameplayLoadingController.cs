/*
 * Shows a loading overlay with a percentage readout and a Spine spinner. Show sets the animator's
 * show flag and, after 0.1 s realtime, pops the spinner in before looping its animation. Hide and
 * HideBackground stop that pending pop-in, shrink the spinner away and set different "hide" values
 * on the animator. CreateLoading instantiates the overlay from Resources, and Start calls Show, so
 * a new instance appears at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

public class GameplayLoadingController : MonoBehaviour
{
    public Text text;
    public Animator anim;
    public SkeletonGraphic SpineAnimation;
    public Image background;
    public Image imgPercent;

    void Start()
    {
        Show();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        anim.SetBool("show", true);
        // The spinner is hidden first so it has no visible frame before the delayed pop-in resets
        // its scale.
        SpineAnimation.gameObject.SetActive(false);
        StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
        {
            SpineAnimation.gameObject.SetActive(true);
            SpineAnimation.AnimationState.ClearTracks();
            SpineAnimation.AnimationState.SetEmptyAnimations(0f);
            SpineAnimation.gameObject.transform.localScale = Vector3.zero;
            // The spinner overshoots to 1.15 in 0.1 s and settles to 1 in 0.15 s. Only then does
            // the looping "fx_button_loading" animation start.
            SpineAnimation.gameObject.transform.DOScale(Vector3.one * 1.15f, 0.1f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                SpineAnimation.gameObject.transform.DOScale(Vector3.one, 0.15f).SetEase(Ease.OutCubic).OnComplete(() =>
                {
                    SpineAnimation.AnimationState.SetAnimation(0, "fx_button_loading", true);
                });
            });
        }, 0.1f));
    }

    public void SetPercentage(int percentage)
    {
        text.text = percentage + "%";
        // The float cast avoids integer division. 45 gives 0.45, where 45 / 100 in int would be 0.
        imgPercent.fillAmount = (float)percentage / 100;
    }

    public void Hide()
    {
        // A pending pop-in from Show must not bring the spinner back once hidden.
        StopAllCoroutines();
        anim.SetInteger("hide", 1);
        // Tracks are cleared before the shrink so the loop stops while the spinner bumps to 1.15
        // and collapses to zero.
        SpineAnimation.AnimationState.ClearTracks();
        SpineAnimation.AnimationState.SetEmptyAnimations(0f);
        SpineAnimation.gameObject.transform.DOScale(Vector3.one * 1.15f, 0.15f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            SpineAnimation.gameObject.transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.OutCubic);
        });
        anim.SetBool("show", false);
    }

    public void HideBackground()
    {
        StopAllCoroutines();
        // The value 2 is the only difference from Hide.
        anim.SetInteger("hide", 2);

        SpineAnimation.AnimationState.ClearTracks();
        SpineAnimation.AnimationState.SetEmptyAnimations(0f);
        SpineAnimation.gameObject.transform.DOScale(Vector3.one * 1.15f, 0.15f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            SpineAnimation.gameObject.transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.OutCubic);
        });
        anim.SetBool("show", false);
    }

    public void SetBackground(Sprite backgroundSprite)
    {
        background.sprite = null;
        background.sprite = backgroundSprite;
    }

    public static GameplayLoadingController CreateLoading(Transform parent)
    {
        return Instantiate(Resources.Load<GameplayLoadingController>("Gameplay Loading"), parent, false);
    }
}
