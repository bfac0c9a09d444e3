/*
 * Cross-fades background music by spawning a new song instance for each clip. The current instance
 * fades out and becomes lastSong, whose object is destroyed at the next switch. The new instance
 * starts its clip after a 0.7 delay, and stopping the pending coroutine first keeps a quick second
 * request from also starting its clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectSongBackgroundMusicController : MonoBehaviour {
    public SelectSongBackgroundMusicSongController SongPrefab;

    private SelectSongBackgroundMusicSongController Song;
    private SelectSongBackgroundMusicSongController lastSong;

    private IEnumerator PlayMusicCoroutine;

    // Use this for initialization
    void Start() {

    }

    public void PlayMusic(AudioClip clip) {
        if (PlayMusicCoroutine != null)
            StopCoroutine(PlayMusicCoroutine);

        // Asking for the clip that the current instance already holds does nothing more.
        if (Song != null && Song.audioSource.clip == clip)
            return;

        if (Song != null) {
            if (lastSong != null)
                Destroy(lastSong.gameObject);

            Song.StopMusic(0.5f);
            lastSong = Song;
        }

        Song = Instantiate(SongPrefab, transform, false);

        PlayMusicCoroutine = FuncGO.delayCoroutineRealtime(() => {
            Song.gameObject.SetActive(true);
            Song.PlayMusic(clip);
        }, 0.7f);

        StartCoroutine(PlayMusicCoroutine);
    }

    public void StopMusic(float Duration = 0.5f) {
        if (PlayMusicCoroutine != null)
            StopCoroutine(PlayMusicCoroutine);

        if (Song != null) {
            if (lastSong != null)
                Destroy(lastSong.gameObject);

            Song.StopMusic(Duration);
            lastSong = Song;
            // The fading instance is no longer current, so the same clip asked again starts anew.
            Song = null;
        }
    }
}
