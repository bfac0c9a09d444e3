/*
 * Plays one clip with a 0.5 volume fade-in and fades it out on request, destroying its own
 * GameObject when the fade-out tween finishes. Only one volume tween is kept, and each call
 * destroys the previous one before starting its own.
 */
using UnityEngine;

public class SelectSongBackgroundMusicSongController : MonoBehaviour {
    public AudioSource audioSource;
    
    private TweenAction VolumeAction;

    // Use this for initialization
    void Start() {

    }

    public void PlayMusic(AudioClip clip) {
        Destroy(VolumeAction);
        audioSource.Stop();

        audioSource.clip = clip;
        audioSource.volume = 0;

        audioSource.Play();

        VolumeAction = TweenAction.addTweenAction(gameObject, (value) => {
            audioSource.volume = value;
        }, new Vector2(0, 1), 0.5f);
    }

    public void StopMusic(float duration = 2) {
        Destroy(VolumeAction);
        VolumeAction = TweenAction.addTweenAction(gameObject, (value) => {
            audioSource.volume = value;
        }, new Vector2(audioSource.volume, 0), duration);

        VolumeAction.onFinish += () => {
            Destroy(gameObject);
        };
    }
}
