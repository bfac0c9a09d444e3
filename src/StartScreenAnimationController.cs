/*
 * Plays the title screen's enter and exit animations on both a Spine skeleton and an Animator.
 * AnimIn runs "in" and then loops "idle", setting Animator state 1; AnimOut plays "out" once and
 * sets state 2.
 */
using UnityEngine;

public class StartScreenAnimationController : MonoBehaviour
{
    public Animator Anim;
    public Spine.Unity.SkeletonAnimation SpineAnim;

    void Start()
    {
    }

    private string inKey = "in";
    private string idleKey = "idle";
    private string outKey = "out";

    public void AnimIn()
    {
        SpineAnim.AnimationState.SetEmptyAnimations(0.0f);
        SpineAnim.AnimationState.SetAnimation(0, inKey, false);
        SpineAnim.AnimationState.AddAnimation(0, idleKey, true, 0);
        Anim.SetInteger("state", 1);
    }

    public void AnimOut()
    {
        SpineAnim.AnimationState.SetEmptyAnimations(0.0f);
        SpineAnim.AnimationState.SetAnimation(0, outKey, false);
        Anim.SetInteger("state", 2);
    }
}
