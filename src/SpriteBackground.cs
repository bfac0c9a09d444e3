/*
 * Fits a background to the screen's aspect ratio and switches it between sprites with DOTween.
 * sptBg2 holds the sprite on show, and ChangeBG puts the incoming one on sptBg1. The DINAMO
 * variants grow pbjMask from zero scale; when they finish, sptBg2 takes the new sprite and pbjMask
 * drops back to zero. FLASH instead fades sptBg3 up and down, swapping sprites at the peak, and
 * NONE only sets sptBg1.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpriteBackground : MonoBehaviour
{
    private float scaleheight;
    public SpriteRenderer sptBg1;
    public SpriteRenderer sptBg2;
    public SpriteRenderer sptBg3;
    public GameObject pbjMask;

    public enum TYPE_TRANSITION
    {
        NONE,
        DINAMO_SIMPLE,
        DINAMO_JUMP,
        DINAMO_SPIN,
        FLASH,
    }

    public Image imgBackground;

    /// <summary>
    /// The screen's ratio to 16:9 sets the scale, and both branches enlarge the background or keep
    /// it. 1920x1080 gives 1 and no change. 1024x768 gives 0.75, so the scale is divided by it,
    /// making it 1.33 times larger. 2340x1080 gives about 1.22, which multiplies the scale.
    /// </summary>
    void Awake()
    {
        float fixedRatio = 16f / 9f;
        float ratioScreen = (float)Screen.width / Screen.height;

        scaleheight = ratioScreen / fixedRatio;

        if (scaleheight < 1)
        {
            transform.localScale = new Vector3(transform.localScale.x / scaleheight, transform.localScale.y / scaleheight, 1);
        }
        else
        {
            transform.localScale = new Vector3(transform.localScale.x * scaleheight, transform.localScale.y * scaleheight, 1);
        }
    }

    void Start()
    {
        // pbjMask starts at zero scale, and sptBg2 starts with the UI image's sprite.
        pbjMask.transform.localScale = Vector3.zero;
        sptBg2.sprite = imgBackground.sprite;
    }

    IEnumerator WaitForChange(Sprite spt)
    {
        yield return new WaitForSeconds(6.5f);
    }

    public void ChangeBG(Sprite newBG, TYPE_TRANSITION type, float duration, float angle)
    {
        sptBg1.sprite = newBG;
        // The mask's scale and rotation are reset at once, so a call made mid-transition starts
        // again from zero.
        pbjMask.transform.localScale = Vector3.zero;
        pbjMask.transform.rotation = Quaternion.Euler(0, 0, 0);

        switch (type)
        {
            case TYPE_TRANSITION.DINAMO_SIMPLE:
                pbjMask.transform.DOScale(new Vector3(500, 500, 0), duration).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    sptBg2.sprite = sptBg1.sprite;
                    pbjMask.transform.localScale = Vector3.zero;
                });

                break;
            case TYPE_TRANSITION.DINAMO_JUMP:
                // Five steps taking 1/4, 1/8, 1/4, 1/8 and 1/4 of duration add up to the whole
                // duration. The scale overshoots and dips twice, 150 to 130 and then 300 to 280,
                // before reaching 500. Only the first step uses the OutQuad ease.
                pbjMask.transform.DOScale(new Vector3(150, 150, 0), duration / 4).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    pbjMask.transform.DOScale(new Vector3(130, 130, 0), duration / 8).OnComplete(() =>
                    {
                        pbjMask.transform.DOScale(new Vector3(300, 300, 0), duration / 4).OnComplete(() =>
                        {
                            pbjMask.transform.DOScale(new Vector3(280, 280, 0), duration / 8).OnComplete(() =>
                            {
                                pbjMask.transform.DOScale(new Vector3(500, 500, 0), duration / 4).OnComplete(() =>
                                {
                                    sptBg2.sprite = sptBg1.sprite;
                                    pbjMask.transform.localScale = Vector3.zero;
                                });
                            });
                        });
                    });
                });

                break;
            case TYPE_TRANSITION.DINAMO_SPIN:
                pbjMask.transform.DOScale(new Vector3(500, 500, 0), duration).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    sptBg2.sprite = sptBg1.sprite;
                    pbjMask.transform.localScale = Vector3.zero;
                });
                // The rotation is relative and runs alongside the scale tween for the same time.
                // FastBeyond360 keeps full turns, so an angle of 720 spins twice; rotation is then
                // reset to zero.
                pbjMask.transform.DORotate(new Vector3(0, 0, -angle), duration, RotateMode.FastBeyond360).SetRelative().OnComplete(() =>
                {
                    pbjMask.transform.rotation = Quaternion.Euler(0, 0, 0);
                });

                break;
            case TYPE_TRANSITION.FLASH:
                sptBg3.color = new Color(sptBg3.color.r, sptBg3.color.g, sptBg3.color.b, sptBg3.color.a);
                // Fades sptBg3's alpha to 0.45 over half the duration, swaps the sprite, then
                // fades to 0 over the other half; with a duration of 1, that is 0.5 s each way.
                sptBg3.DOFade(0.45f, duration / 2).OnComplete(() =>
                {
                    sptBg2.sprite = sptBg1.sprite;
                    sptBg3.DOFade(0, duration / 2f);
                });
                break;
            // Only sptBg1 changes, so sptBg2 keeps showing the old sprite.
            case TYPE_TRANSITION.NONE:
                break;
        }
    }

    void Update()
    {

    }
}
