/*
 * Shows a tutorial prompt reading HOLD or TAP, driven by the Animator's "show" bool. Init starts
 * it inactive, Show and ShowTap set the label and activate it, and FullyHide deactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialHoldGuideViewController : MonoBehaviour
{
    public Animator anim;
    public Text     text;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void Init()
    {
        gameObject.SetActive(false);
    }
    
    public void Show()
    {
        text.text = "HOLD";
        gameObject.SetActive(true);
        
        anim.SetBool("show", true);
    }
    
    public void ShowTap()
    {
        text.text = "TAP";
        gameObject.SetActive(true);
        
        anim.SetBool("show", true);
    }

    public void Hide()
    {
        // Only clears the animator flag; the object stays active until FullyHide is called.
        anim.SetBool("show", false);
    }

    public void FullyHide()
    {
        gameObject.SetActive(false);
    }
}
