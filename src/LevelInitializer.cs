using UnityEngine;

/// <summary>
/// Gives the TrackPlayController its track. In Gameplay the loaded chart is instantiated under this
/// object, which sits directly under the TrackPlayController; tutorial lessons and the calibrate
/// demo keep the track set in their template.
/// </summary>
public class LevelInitializer : TrackPlayChild
{
    public TrackController Track;

    public void Init()
    {
        if (main.gameplayController != null)
            Track = Instantiate(GameplayController.playingInfo.Song.GetTrack(), transform, false);
    }
}
