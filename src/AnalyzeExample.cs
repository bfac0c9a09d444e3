/*
 * Assigns a clip to RhythmTool, plays it once SongLoaded fires, and draws RhythmTool's debug lines
 * every frame.
 */
using UnityEngine;

public class AnalyzeExample : MonoBehaviour
{
    public RhythmTool rhythmTool;
    public AudioClip audioClip;

    void Start()
    {
        rhythmTool.SongLoaded += OnSongLoaded;
        rhythmTool.audioClip = audioClip;
    }

    void OnSongLoaded()
    {
        rhythmTool.Play();
    }

    void Update()
    {
        rhythmTool.DrawDebugLines();
    }
}
