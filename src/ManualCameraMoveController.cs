using UnityEngine;

/// <summary>
/// Hands a play to the camera rig and tugs the rig toward the pivot on each footprint.
/// </summary>
public class ManualCameraMoveController : MonoBehaviour
{
    public CameraFollower CameraFollower;
    const float LugRatio = 0.2f;

    /// <summary>
    /// force puts the camera on the play's pivot at once; otherwise it glides there at the
    /// follower's trackingSpeed.
    /// </summary>
    public void ApplyMove(TrackPlayController PlayController, bool force)
    {
        CameraFollower.target = PlayController;
        CameraFollower.isUsedNewTarget = true;
        if (force)
            CameraFollower.Follow(1);
    }

    /// <summary>
    /// The tile's lug force times LugRatio is the share of the way covered at once, e.g. 1 gives
    /// a fifth.
    /// </summary>
    public void Lug(float force)
    {
        if (CameraFollower.isUsedNewTarget)
            CameraFollower.Follow(Mathf.Clamp01(force * LugRatio));
    }
}
