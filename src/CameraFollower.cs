using UnityEngine;

/// <summary>
/// Moves the camera rig after the tile its target's pair of balls turns on. Only x and y follow:
/// z and rotation belong to the zoom and punch tweens, and the child "Camera" to the shakes.
/// </summary>
public class CameraFollower : MonoBehaviour
{
    public float trackingSpeed = 0.5f;
    /// <summary>
    /// Set by ManualCameraMoveController.ApplyMove; a newly created track clears it, so the rig
    /// holds still until its play is handed over.
    /// </summary>
    public bool isUsedNewTarget;
    [System.NonSerialized]
    public TrackPlayController target;

    void LateUpdate()
    {
        if (isUsedNewTarget)
            Follow(Mathf.Clamp01(trackingSpeed * 4 * Time.deltaTime));
    }

    /// <summary>
    /// Covers the given share of the way to the pivot tile: 1 snaps onto it.
    /// </summary>
    public void Follow(float amount)
    {
        Vector3 position = transform.position;
        Vector3 goal = target.FireAndIce.Tile.transform.position;
        transform.position = new Vector3(Mathf.Lerp(position.x, goal.x, amount), Mathf.Lerp(position.y, goal.y, amount), position.z);
    }
}
