/*
 * Plays Spine animations on the SkeletonGraphic components that make up one album button variant.
 * Init disables every skeleton, and AnimIn, AnimHover and AnimClick enable them again before
 * setting track 0, so the skeletons stay hidden until first animated. Every animation call skips
 * skeletons whose GameObject is inactive in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class AlbumButtonAnimationController : MonoBehaviour {
    private string inKey = "in";
    private string idleKey = "idle";
    private string outKey = "out";
    private string hoverKey = "click";
    private string clickKey = "out_button_click";

    public Animator anim;
    public SkeletonGraphic[] SpineAnimations;

    // Start is called before the first frame update
    void Start() {

    }

    public void Init() {
        foreach (SkeletonGraphic skele in SpineAnimations) {
            skele.enabled = false;
        }
    }

    public void AnimIn() {
        foreach (SkeletonGraphic skele in SpineAnimations) {
            if (skele.gameObject.activeInHierarchy) {
                skele.enabled = true;
                skele.AnimationState.SetAnimation(0, inKey, false);
                // The in animation plays once, and idle is queued on the same track to loop right
                // after it.
                skele.AnimationState.AddAnimation(0, idleKey, true, 0);
            }
        }
    }

    public void AnimOut() {
        foreach (SkeletonGraphic skele in SpineAnimations) {
            if (skele.gameObject.activeInHierarchy) {
                skele.AnimationState.SetAnimation(0, outKey, false);
            }
        }
    }

    public void AnimHover() {
        foreach (SkeletonGraphic skele in SpineAnimations) {
            if (skele.gameObject.activeInHierarchy) {
                skele.enabled = true;
                // The hover animation is set only when the skeleton data defines it, so a skeleton
                // without it keeps its current animation.
                if (skele.skeletonDataAsset.GetSkeletonData(false).animations.Exists((data) => data.name.Equals(hoverKey)))
                    skele.AnimationState.SetAnimation(0, hoverKey, false);
            }
        }
    }

    public void AnimClick() {
        foreach (SkeletonGraphic skele in SpineAnimations) {
            if (skele.gameObject.activeInHierarchy) {
                skele.enabled = true;
                skele.AnimationState.SetAnimation(0, clickKey, false);
            }
        }
    }
}
