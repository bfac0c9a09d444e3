using UnityEngine;

/// <summary>
/// Game over map: the whole track, shrunk to MapSize and centred in front of the camera under this
/// object (TrackPlayController clears this object's children on the next init).
/// </summary>
public class ScaleDown : MonoBehaviour
{
    public TrackPlayController trackPlayController;
    const float MapSize = 6f, Duration = 0.5f;

    public void ShowMap()
    {
        TrackController track = trackPlayController.Track;
        Vector3 min = track.Tiles[0].transform.localPosition;
        Vector3 max = min;
        foreach (TileController tile in track.Tiles)
        {
            // Every tile is shown at full size, the passed ones with their footprints.
            foreach (TweenAction action in tile.GetComponentsInChildren<TweenAction>())
                Destroy(action);
            tile.gameObject.SetActive(true);
            tile.SetAlpha(1);
            tile.transform.localScale = Vector3.one;
            tile.transform.Find("View").localScale = Vector3.one;

            Vector3 p = tile.transform.localPosition;
            min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), 0);
            max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), 0);
        }
        float scale = MapSize / Mathf.Max(Mathf.Max(max.x - min.x, max.y - min.y), track.TileSize);
        Vector3 center = (min + max) / 2;

        // The camera stops following the play and the map is laid out where it looks.
        Transform camera = trackPlayController.cameraFollower.transform;
        trackPlayController.cameraFollower.isUsedNewTarget = false;
        transform.position = new Vector3(camera.position.x, camera.position.y, transform.position.z);

        Transform map = track.transform;
        map.SetParent(transform, true);
        map.localRotation = Quaternion.Euler(0, 0, 0);
        Vector3 fromPosition = map.localPosition;
        float fromScale = map.localScale.x;
        TweenAction.addTweenAction(gameObject, (float value) =>
        {
            float s = Mathf.Lerp(fromScale, scale, value);
            map.localScale = new Vector3(s, s, s);
            map.localPosition = Vector3.Lerp(fromPosition, -center * scale, value);
        }, new Vector2(0, 1), Duration).ignoreTimeScale(true);
    }

    public void DisableMap()
    {
        trackPlayController.Track.gameObject.SetActive(false);
    }

    public void EnableMap()
    {
        trackPlayController.Track.gameObject.SetActive(true);
    }
}
