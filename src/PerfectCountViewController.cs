using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Shows a running count of successive positive calls and resets it to zero on any non-positive
/// call.
/// </summary>
public class PerfectCountViewController : MonoBehaviour
{
    public Text text;
    public Animator anim;
    [System.NonSerialized]
    public int Perfect;

    void Start()
    {
        text.text = "0";
    }

    public void AddPerfect(int add)
    {
        // A zero or negative add clears the counter and hides it with the animator's show flag.
        if (add <= 0)
        {
            if (Perfect >= 0)
            {
                Perfect = 0;
                text.text = "0";
                anim.SetBool("show", false);
            }
            return;
        }

        anim.SetBool("show", true);
        // A positive add raises the count by one whatever its size.
        Perfect++;
        text.text = Perfect.ToString();

        anim.SetTrigger("add");
    }
}
