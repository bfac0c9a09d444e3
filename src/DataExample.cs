using UnityEngine;

/// <summary>
/// Plots the low band magnitude for the next 100 frames and marks beats, using Debug.DrawLine.
/// </summary>
public class DataExample : MonoBehaviour {
    public RhythmTool rhythmTool;

    public AudioClip audioClip; 

    // Analysis object, refer to RhythmTool.cs for all analyses in the object
    AnalysisData low;

    void Start()
    {
        // Subscribes OnSongLoaded to RhythmTool.SongLoaded
        // This event is invoked by RhythmTool when the song fully analyzed
        rhythmTool.SongLoaded += OnSongLoaded;

        // Assign the analysis object
        low = rhythmTool.low;
        
        // Initiate the analysis in the background
        rhythmTool.audioClip = audioClip;
    }

    // Called by RhythmTool.SongLoaded, see Start()
    void OnSongLoaded ()
    {
        rhythmTool.Play();

    }

    /// <summary>
    /// Drawing waits for the analysis to finish, because the magnitude arrays and beats are only
    /// read after songLoaded.
    /// </summary>
    void Update ()
    {
        // Make sure its loaded 
        if (!rhythmTool.songLoaded)
            return;

        // 100 is an arbitrary value used to represent the next 100 frames after the currentframe
        for (int i = 0; i < 100; i++)
        {
            // Takes the current frame and adds the iteration
            // If its the 3rd frame in the loop, it'll be currentFrame + 2
            // rhythmTool.totalFrames - 2 keeps it and the next frame read below inside the rhythmTool's analysis arrays
            int frameToCheck = Mathf.Min( rhythmTool.currentFrame + i, rhythmTool.totalFrames - 2);

            // Positioning vectors for use in Debug.DrawLine, just so you can see it
            // rhythmTool.interpolation is used to smoothen out the audio
            Vector3 start = new Vector3(i - rhythmTool.interpolation, low.magnitude[frameToCheck]);
            // Each segment joins this frame's magnitude to the next one's, one world unit apart on
            // x.
            Vector3 end = new Vector3(i + 1 - rhythmTool.interpolation, low.magnitude[frameToCheck + 1]);

            Debug.DrawLine(start, end, Color.black);

            // Draw a white line to signal where a beat is
            if (rhythmTool.beats.ContainsKey(frameToCheck))
            {
                // Beats are keyed by frame index, so the marker shares the same x as that frame's
                // segment start.
                start = new Vector3(i - rhythmTool.interpolation, 0);
                end = new Vector3(i - rhythmTool.interpolation, 10);
                Debug.DrawLine(start, end, Color.white);
            }
        }

        // Draws a red line at the current frame, again just so you can see it
        Debug.DrawLine(Vector3.zero, Vector3.up * 30, Color.red);
    }
}
