using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stops a heartbeat tile hops through: HeartBeatCount dots spread evenly along the tile's
/// direction up to HeartBeatDistance tile lengths ahead, the last one where the tile ends.
/// </summary>
public class HeartBeatController : MonoBehaviour
{
    public Transform DotPrefab;

    [System.NonSerialized]
    public List<Transform> Dots = new List<Transform>();

    public void SetValue(int count)
    {
        TileController tile = GetComponentInParent<TileController>();
        float distance = tile.HeartBeatDistance * tile.Track.TileSize;

        foreach (Transform dot in Dots)
            DestroyImmediate(dot.gameObject);
        Dots.Clear();

        DotPrefab.gameObject.SetActive(false);
        for (int i = 1; i <= count; i++)
        {
            Transform dot = Instantiate(DotPrefab, transform, false);
            dot.localPosition = new Vector3(distance * i / count, 0, 0);
            dot.gameObject.SetActive(true);
            Dots.Add(dot);
        }
    }
}
