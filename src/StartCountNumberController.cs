/*
 * Shows one countdown step, either as text or by switching on one child graphic, driven by the
 * animator's "show" flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartCountNumberController : MonoBehaviour
{
    public Text text;
    public Animator Anim;

    public GameObject[] count;

    private void Start()
    {
    }

    public void Show(string value)
    {
        gameObject.SetActive(true);
        text.text = value;
        Anim.SetBool("show", true);
    }

    /// <summary>
    /// value is 1-based: 1 switches on count[0]. A value of 0, or one above count.Length, is out of
    /// range.
    /// </summary>
    public void ShowCount(int value)
    {
        gameObject.SetActive(true);
        Anim.SetBool("show", true);
        count[value - 1].SetActive(true);
    }

    public void Hide()
    {
        Anim.SetBool("show", false);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
