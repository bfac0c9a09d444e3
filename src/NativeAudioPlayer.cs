/*
 * Plays one sound through Native Audio: Start initializes with two Android audio tracks, loads
 * SoundName and prepares it. PlayAudio keeps the returned controller, and the sound is unloaded on
 * destroy.
 */
using UnityEngine;

using E7.Native;



public class NativeAudioPlayer : MonoBehaviour
{
    NativeAudioPointer nativeAudioPointer;
    NativeAudioController nativeAudioController;

    public string SoundName;

    /// <summary>
    /// Order matters: Prepare uses the pointer that LoadAudio sets.
    /// </summary>
    public void Start()
    {
        Initialize();
        LoadAudio(SoundName);
        Prepare();
    }

    public void Initialize()
    {
        var options = new NativeAudio.InitializationOptions();
        options.androidAudioTrackCount = 2;

        NativeAudio.Initialize(options);
    }

    void LoadAudio(string name)
    {
        nativeAudioPointer = NativeAudio.Load(name);
    }

    public void Prepare()
    {
        nativeAudioPointer.Prepare();
    }

    public void PlayAudio()
    {
        nativeAudioController = nativeAudioPointer.Play();
    }

    public void Unload()
    {
        nativeAudioPointer.Unload();
    }

    void OnDestroy()
    {
        Unload();
    }

}
