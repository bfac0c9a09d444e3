/*
 * Rebuilds this object's track as a copy of FromTrack whenever the component is edited in the
 * inspector. Copy transfers track-wide settings and a fresh BeatNote and retires the existing
 * tiles. It then instantiates one TilePrefab per source tile and copies that tile's fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrackCopie : MonoBehaviour
{
	public TileController TilePrefab;
	public TrackController FromTrack;
	public bool Validate = false;

	void Start()
	{
	}

	void OnValidate()
	{
		if (!enabled)
			return;

		var ToTrack = GetComponent<TrackController>();

		// Runs only when all three are set; otherwise editing does nothing.
		if(TilePrefab != null && FromTrack != null && ToTrack !=null)
		{
			Copy(FromTrack, ToTrack, TilePrefab);
		}
	}

	public void Copy(TrackController Origin, TrackController ToTrack, TileController TilePrefab)
	{
		ToTrack.NegativeRotate = Origin.NegativeRotate;
        ToTrack.AudioBPM = Origin.AudioBPM;
        // A new BeatNote, so the two tracks do not share one; Origin.BackgroundAudio must not be
        // null.
        ToTrack.BackgroundAudio = new BeatNote(){
            Clip = Origin.BackgroundAudio.Clip, 
            Offset = Origin.BackgroundAudio.Offset };


		ToTrack.NegativeRotate = Origin.NegativeRotate;
		ToTrack.Seek = Origin.Seek;
		ToTrack.ShowTileNumber = Origin.ShowTileNumber;

		// The tiles of an earlier copy leave the track now and are destroyed at the end of the
		// frame (OnValidate may not destroy at once), so the copy replaces them.
		foreach (TileController Old in ToTrack.GetComponentsInChildren<TileController>(true))
		{
			Old.gameObject.SetActive(false);
			StartCoroutine(Destroy(Old.gameObject));
		}

		List<TileController> Tiles = new List<TileController>();

		for (int i = 0; i < Origin.Tiles.Length; i++)
		{
			var Tile = Instantiate(TilePrefab, ToTrack.transform, false);
			// Names are 1-based, e.g. index 0 gets the prefab name followed by " 1".
			Tile.transform.name =  TilePrefab.transform.name + " " + (i + 1);
			Tile.TileDirection = Origin.Tiles[i].TileDirection;
			Tile.ImageRotation = Origin.Tiles[i].ImageRotation;
			Tile.SpeedScale = Origin.Tiles[i].SpeedScale;
			Tile.Jump = Origin.Tiles[i].Jump;
			Tile.FreeRotate = Origin.Tiles[i].FreeRotate;
			Tile.TouchDown = Origin.Tiles[i].TouchDown;
			Tile.PreSubbeat = Origin.Tiles[i].PreSubbeat;

			Tile.SpriteType = TileController.TileType.Normal;
			if (Tile.PreSubbeat > 0)
				Tile.SpriteType = TileController.TileType.Prebeat;

			// A jump on tile i marks tile i-1 as Jump, overriding Prebeat: with tile 2 jumping,
			// tile 1 becomes Jump.
			if (Tile.Jump > 0 && i >= 1)
			{
				Tiles[i - 1].SpriteType = TileController.TileType.Jump;
			}

			Tiles.Add(Tile);
		}
		
	}

	/// <summary>
	/// Waits until the end of the frame before destroying.
	/// </summary>
	IEnumerator Destroy(GameObject go)
	{
		yield return new WaitForEndOfFrame();
		DestroyImmediate(go);
	}
}
