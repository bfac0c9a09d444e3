/*
 * Plays a one-time "checked" animation for a tile's checkpoint and finds its parent
 * TileController.
 */
using UnityEngine;

public class TileCheckPointController : MonoBehaviour
{
    public static int CurrentCode = 5;
    public int RefreshCode;
    public Animator anim;
    TileController parentTile;
    bool isChecked;

    // Start is called before the first frame update
    void Start()
    {
        parentTile = transform.parent.GetComponent<TileController>();
    }

    public void UpdateView()
    {
        // This covers calls made before Start has run.
        if (parentTile == null)
        {
            parentTile = transform.parent.GetComponent<TileController>();
        }
    }

    public void beChecked(bool footprint)
    {
        // Only the first call has an effect; every later call returns without touching the
        // animator.
        if (isChecked)
        {
            return;
        }
        isChecked = true;
        anim.SetInteger("state", footprint? 1:1);
    }

}
