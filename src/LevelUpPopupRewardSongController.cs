/*
 * Passes each song to the item view at the same index, so the array may not be longer than Songs.
 */
using UnityEngine;

public class LevelUpPopupRewardSongController : MonoBehaviour {
	public LevelUpPopupRewardSongItemController[] Songs;
	void Start () {
	}
	
	public void SetValue(DanceTree.Song[] songs){
		for (int i = 0; i < songs.Length; i++) {
			Songs [i].SetValue (songs[i]);
		}
	}
}
