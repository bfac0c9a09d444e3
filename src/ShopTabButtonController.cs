/*
 * Runs a tab selector button with a Spine arrow and an Animator "active" flag. Init stores the
 * selection and hides the skeleton until Show plays "arow_in" followed by the looping on or off
 * tick. Active switches the tick at once without replaying the intro. Clicks invoke OnClicked, to
 * which ShopTabsController adds its handler.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopTabButtonController : MonoBehaviour
{
    public Animator Anim;
    public SkeletonGraphic SpineAnimation;
    /// <summary>
    /// Starts as an empty delegate, so invoking it with no subscribers does not throw.
    /// </summary>
    public System.Action OnClicked = () => { };

    private bool isActive;


    public void Init(bool Active)
    {
        SpineAnimation.enabled = false;

        isActive = Active;
    }

    public void Show()
    {
        SpineAnimation.enabled = true;
        SpineAnimation.AnimationState.ClearTracks();
        if (isActive)
        {
            SpineAnimation.AnimationState.SetAnimation(0, "arow_in", false);
            SpineAnimation.AnimationState.AddAnimation(0, "arow_tick_on", true, 0f);
        } else
        {
            SpineAnimation.AnimationState.SetAnimation(0, "arow_in", false);
            SpineAnimation.AnimationState.AddAnimation(0, "arow_tick_off", true, 0f);
        }

        Anim.SetBool("active", isActive);
    }

    public void Hide()
    {
        SpineAnimation.AnimationState.SetAnimation(0, "arow_out", false);
    }

    public void Active(bool Active)
    {
        Anim.SetBool("active", Active);

        // Clearing the tracks drops any queued intro, so the tick loop takes over at once.
        SpineAnimation.AnimationState.ClearTracks();


        isActive = Active;

        if (isActive)
        {
            SpineAnimation.AnimationState.SetAnimation(0, "arow_tick_on", true);
        } else
        {
            SpineAnimation.AnimationState.SetAnimation(0, "arow_tick_off", true);
        }
    }


    public void ButtonClicked()
    {
        OnClicked();
    }

}
