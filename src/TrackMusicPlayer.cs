using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays the track's background music in step with the balls: clip time is
/// BackgroundAudio.Offset plus the track time, where tile i's footprint is at its FootprintTime.
/// </summary>
public class TrackMusicPlayer : TrackPlayChild
{
    public AudioSource BackgroundAudioSource;
    public UnityEvent OnMusicDataLoaded = new UnityEvent();

    /// <summary>
    /// The event is raised on a later frame, as loading audio takes frames, so listeners added
    /// right after Init still hear it.
    /// </summary>
    public void Init()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        main.Track.BackgroundAudio.Clip.LoadAudioData();
        yield return null;
        OnMusicDataLoaded.Invoke();
    }

    /// <summary>
    /// The track time is read from the balls' clock, which already holds offset (the phase of an
    /// immortal start); a negative clip time delays the start. Calibrate plays the music earlier.
    /// </summary>
    public void Play(float offset)
    {
        FireAndIceController fireAndIce = main.FireAndIce;
        float trackTime = fireAndIce.Tile.EndTime + fireAndIce.RotateAngle / fireAndIce.TorqueSpeed;
        float time = main.Track.BackgroundAudio.Offset + trackTime + CalibratePref.Calibrate;
        BackgroundAudioSource.clip = main.Track.BackgroundAudio.Clip;
        BackgroundAudioSource.time = Mathf.Max(0, time);
        BackgroundAudioSource.PlayDelayed(Mathf.Max(0, -time));
    }

    public void Pause()
    {
        BackgroundAudioSource.Pause();
    }

    public void Resume()
    {
        BackgroundAudioSource.UnPause();
    }

    /// <summary>
    /// Fades the music out over duration, then stops it and restores the volume.
    /// </summary>
    public void Stop(float duration)
    {
        float volume = BackgroundAudioSource.volume;
        TweenAction.addTweenAction(gameObject, (float value) => BackgroundAudioSource.volume = value, new Vector2(volume, 0), duration).onFinish = () =>
        {
            BackgroundAudioSource.Stop();
            BackgroundAudioSource.volume = volume;
        };
    }
}
