/*
 * Plays the track's start audio as a repeating note, one per half cycle of the seek tile, until
 * Stop destroys the component. Play builds an action that reschedules itself after each
 * PrepairePlay, and Init loads the calibrate offset that moves notes earlier.
 */
using UnityEngine;
public class TrackStartAudioPlayController : MonoBehaviour {
	public TrackPlayController main;
    float calibrate = 0.1f;
    private float lastPlayTime = float.NaN;
	public void Init () {
        calibrate = CalibratePref.Calibrate;
	}
	public void Play(){
		if(this == null)
			return;
		System.Action PrepairePlayAction = delegate() {};
		PrepairePlayAction = delegate() {
			PrepairePlay(delegate() {
				PrepairePlayAction();
			});
		};
		PrepairePlayAction();
	}
	void PrepairePlay(System.Action onFinish){
		if(main.Track.StartAudio.Clip != null) {
            float delay = 0;
            float halfCycle = main.Track.Tiles[main.Track.Seek].HalfCycleDuration;
            if (float.IsNaN(lastPlayTime))
            {
                lastPlayTime = Time.time;
                delay = halfCycle;
            } else
            {
                float ellapsedTime = Time.time - lastPlayTime;
                // Drift is corrected against the ideal beat time. For example, with halfCycle 0.5
                // and 0.52 s elapsed, the delay is 0.48.
                delay = halfCycle + (halfCycle - ellapsedTime);
                lastPlayTime += halfCycle;
            }
			main.Track.StartAudio.PlayNote(this, main.TrackMusicPlayer.BackgroundAudioSource, delay - calibrate);
			StartCoroutine(FuncGO.delayCoroutine(delegate() {
				onFinish();
			}, delay));
		}
	}
	public void Stop(){
		Destroy(this);
	}
}
