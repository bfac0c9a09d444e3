/*
 * In the editor, rebuilds the attached track every frame by clearing the cached tiles, rearranging
 * them and resetting their states. In play mode it removes itself on Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TrackEditor : MonoBehaviour {

	public bool Preview = true;

	void Awake()
	{
		if (Application.isPlaying)
		{
			ClearEditor();
			Destroy(this);
		}
	}
	// Update is called once per frame
	void Update () {
		UpdateTrack();
	}

	void UpdateTrack()
	{
		var track = GetComponent<TrackController>();
		if (track != null)
		{
			// Clearing the cache lets tiles added or reordered in the editor appear.
			track._Tiles = null;
			track.ArrangeChild();
			track.UpdateView();

			if (Preview)
			{
				ViewEditor();
			}
			else
			{
				ClearEditor();
			}
		}
	}

	void ViewEditor()
	{
	}

	public void ClearEditor()
	{
	}
}
