/*
 * Shows and hides a popup with a message, playing the Spine in and idle animations on show and out
 * on hide, alongside the popup's own show and hide.
 */
using UnityEngine;
using UnityEngine.UI;


public class CantLoadSongController : MonoBehaviour {
    public Image Background;
    public Text Description;
    public Popup popup;

    public Spine.Unity.SkeletonGraphic SpineAnimation;
    public Spine.Unity.BoneFollowerGraphic rootBone;
    public Spine.Unity.BoneFollowerGraphic buttonBone;

    // Use this for initialization
    void Start() {

    }

    public void Show(string message) {
        gameObject.SetActive(true);
        popup.show();

        // Tracks are cleared and emptied before in is set, so a repeated show starts from in and
        // not from the earlier out animation.
        SpineAnimation.AnimationState.ClearTracks();
        SpineAnimation.AnimationState.SetEmptyAnimations(0);
        SpineAnimation.AnimationState.SetAnimation(0, "in", false);
        SpineAnimation.AnimationState.AddAnimation(0, "idle", true, 0);
        buttonBone.SetBone("text_network_error");
        buttonBone.SetBone("text_button_ok");
        rootBone.SetBone("square");
        Description.text = message;
    }

    public void Hide() {
        popup.hide();
        SpineAnimation.AnimationState.SetAnimation(0, "out", false);
    }

    public void SetBackground(Sprite backgroundSprite) {
        // A missing Background image is allowed, and the call then does nothing.
        if (Background == null)
            return;

        Background.sprite = null;
        Background.sprite = backgroundSprite;
    }
}
