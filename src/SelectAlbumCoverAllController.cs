/*
 * Runs a full-screen cover used around scene changes. The instance that is not marked isTempotary
 * registers itself as i and fires OnCoverChange in Awake. Its Animator is enabled two frames after
 * Awake, and AnimOut moves the cover last among its siblings so it draws on top.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectAlbumCoverAllController : MonoBehaviour {
    public static Action OnCoverChange = () => { };
    public static SelectAlbumCoverAllController i;
    public Image background;

    public bool isTempotary;

    public Animator Anim;

    void Awake() {
        if (!isTempotary)
            i = this;

        background.color = Color.white;

        StartCoroutine(FuncGO.JumpFrame(() => {
            Anim.enabled = true;
        }, 2));

        if (!isTempotary)
            OnCoverChange();
    }

    public void Init() {

    }

    public void AnimIn() {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public void AnimOut() {
        Anim.SetBool("show", false);
        transform.SetAsLastSibling();
    }

    public void SetBackground(Sprite backgroundSprite) {
        background.sprite = null;
        background.sprite = backgroundSprite;
    }

    public void SpeedScale(float Scale) {
        Anim.speed = Scale;
    }
}
