/*
 * Drives the settings screen's entrance and exit: an Animator "show" flag plus a Spine skeleton
 * that plays "in", then loops "idle", and plays "out" on exit. Init keeps the skeleton disabled
 * until ShowSpineAnimation enables it. A second class hands a tutorial button from bone following
 * to its own Animator when the screen exits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using Spine.Unity;

public class SettingSceneAnimationController : MonoBehaviour
{

    public Animator anim;
    public SkeletonGraphic SpineAnimation;

    [System.NonSerialized]
    public bool Initialized = false;

    public void Init()
    {
        // Repeat calls return early, so a skeleton that is already shown is not disabled again.
        if (Initialized)
        {
            return;
        }

        Initialized = true;

        SpineAnimation.enabled = false;
    }

    public void Show()
    {
        anim.SetBool("show", true);
    }

    public void ShowSpineAnimation()
    {
        SpineAnimation.enabled = true;
        SpineAnimation.AnimationState.ClearTracks();
        SpineAnimation.AnimationState.SetAnimation(0, "in", false);
        SpineAnimation.AnimationState.AddAnimation(0, "idle", true, 0f);
    }

    public void AnimOut()
    {
        anim.SetBool("show", false);
        SpineAnimation.AnimationState.SetAnimation(0, "out", false);
    }

}

public class SettingTutorialButtonAnimationController : MonoBehaviour
{

    public BoneFollowerGraphic BoneFollower;
    public Animator anim;

    private void Awake()
    {
        anim.enabled = false;
    }

    public void AnimOut()
    {
        // Removing the bone follower leaves the newly enabled Animator as the only thing moving
        // the button.
        Destroy(BoneFollower);
        anim.enabled = true;
    }


}
