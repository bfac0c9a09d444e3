/*
 * Toggles a tutorial track-description panel through the Animator's "show" bool: Init deactivates
 * it, Show activates it and sets the bool, Hide clears only the bool, and fullyHide deactivates
 * the object.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialTrackDescriptionViewController : MonoBehaviour
{
    public Animator anim;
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
        gameObject.SetActive(true);
        anim.SetBool("show", true);
    }

    public void Hide()
    {
        anim.SetBool("show", false);
    }

    public void fullyHide()
    {
        gameObject.SetActive(false);
    }
}
