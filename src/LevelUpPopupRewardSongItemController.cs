/*
 * Shows one song's name, or hides the item when its slot is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopupRewardSongItemController : MonoBehaviour {
	public Text SongName;
	void Start () {
	}

	public void SetValue(DanceTree.Song song){
		if (song == null) {
			gameObject.SetActive (false);
		} else {
			SongName.text = song.SongName;
			gameObject.SetActive (true);
		}
	}
}
