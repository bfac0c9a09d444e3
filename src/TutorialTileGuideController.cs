/*
 * Shows a tutorial guide while its parent tile is between Begin and Footprint. It starts hidden;
 * once the track is initialised, it shows when the tile begins and animates out on footprint.
 */
using UnityEngine;

public class TutorialTileGuideController : TrackPlayChild
{
    public Animator anim;

    // Start is called before the first frame update
    void Start()
    {
    	TileController TargetTile = GetComponentInParent<TileController>();
    	gameObject.SetActive(false);

		System.Action TrackInitialized = () => {
			if (TargetTile.TileState >= TileController.State.Begin)
				Show();
			else
				TargetTile.Event.OnBegin.AddListener(() => {
					// Unity's null check skips the callback once this guide is destroyed.
					if (this != null)
						Show();
				});

			if (TargetTile.TileState >= TileController.State.Footprint)
			{
				gameObject.SetActive(false);
			}
			else
			{
				TargetTile.Event.OnFootPrint.AddListener(()=> {
					if (this != null)
						Hide();
				});
			}
		};

		if (TargetTile.main.TrackLoaded)
		{
			TrackInitialized();
			// The event handler calls the variable, so swapping in a no-op stops a later
			// OnTrackInitialized from running the setup twice.
			TrackInitialized = () => { };
		}
		if (TargetTile != null)
			TargetTile.main.OnTrackInitialized += () => {
				TrackInitialized();
			};
    }

    public void Show()
    {
    	gameObject.SetActive(true);
    	anim.SetBool("show", true);
    }
    public void Hide()
    {
    	// Only the animator flag changes; the object stays active.
    	anim.SetBool("show", false);
    }
}
