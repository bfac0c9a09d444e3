using UnityEngine;

// A clip whose beat sounds Offset seconds into it.
[System.Serializable]
public class BeatNote
{
    public AudioClip Clip;
    public float Offset;

    /// <summary>
    /// Plays the clip on source so that its beat sounds delay seconds from now; the wait runs on
    /// host, so stopping or destroying host drops the note.
    /// </summary>
    public void PlayNote(MonoBehaviour host, AudioSource source, float delay)
    {
        host.StartCoroutine(FuncGO.delayCoroutine(() => source.PlayOneShot(Clip), delay - Offset));
    }
}
