/*
 * Fills the popup's reward panel for one level. It shows the level number as Index+1, the diamond
 * and key amounts, and up to three song names. DoubleValue grants the stored amounts again and
 * displays them doubled.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopupRewardController : MonoBehaviour {
	public Text LevelName;
	public Text DiamondText;
	public Text KeyText;
	public LevelUpPopupRewardSongController SongsView;
	int Diamond;
	int Key;

	void Start () {
	}

	public void SetValue(UserLevelList.Level level){
		Diamond = level.Diamond;
		Key = level.Key;
		LevelName.text = (level.Index + 1).ToString();
		DiamondText.text = "+ " + level.Diamond;
		KeyText.text = "+ " + level.Key;
		DanceTree.Song[] songs = level.songs.Select(name=> SongList.GetSong(name) ).ToArray ();
		// Songs are cut or padded to exactly three slots, and padded slots stay null so their
		// items hide. A level with one song gives [song, null, null].
		var shownSongs = new DanceTree.Song [3];
		for (int i = 0; i < shownSongs.Length; i++) {
			if (i < songs.Length) {
				shownSongs [i] = songs [i];	
			}
		}
        for (int i = 0; i < shownSongs.Length; i++)
        {
            Debug.Log("." + shownSongs[i]);
        }
		SongsView.SetValue (shownSongs);
	}

	/// <summary>
	/// Adds the same diamonds and keys once more, since the first grant already happened in
	/// ReceiveReward.
	/// </summary>
	public void DoubleValue(){
		CoinPref.addCoin(Diamond);
		PlayLifePref.AddFullKey (Key);
		CoinViewController.UpdateUIAll (0, 0.6f);
		UserLevelViewController.UpdateUIAll ();
		DiamondText.text = "+ " + Diamond * 2;
		KeyText.text = "+ " + Key * 2;
	}
}
