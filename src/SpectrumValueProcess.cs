using UnityEngine;

/// <summary>
/// Live spectrum of one audio source, the one set on audioProcessor (the track's music).
/// </summary>
public class SpectrumValueProcess : SpectrumValueProcessOrigin
{
    [System.Serializable]
    public class AudioProcessor
    {
        public AudioSource audioSource;
    }

    public AudioProcessor audioProcessor = new AudioProcessor();

    protected override void ReadSpectrum(float[] samples)
    {
        audioProcessor.audioSource.GetSpectrumData(samples, 0, FFTWindow.BlackmanHarris);
    }
}
