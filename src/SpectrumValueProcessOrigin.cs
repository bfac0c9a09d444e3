using System;
using UnityEngine;

/// <summary>
/// Live spectrum of everything playing, in nBand bands spaced evenly in pitch (log frequency).
/// Each band jumps up with the sound and sinks back at the Fading rate per second.
/// </summary>
public class SpectrumValueProcessOrigin : MonoBehaviour
{
    public int nBand = 8;
    const float Fading = 5f;

    [NonSerialized]
    public float[] FadingSpectrum;

    float[] Samples = new float[512];
    float[] SourceSamples = new float[512];

    protected void Awake()
    {
        FadingSpectrum = new float[nBand];
    }

    /// <summary>
    /// The spectra of all audio sources, added up as they are heard together.
    /// </summary>
    protected virtual void ReadSpectrum(float[] samples)
    {
        Array.Clear(samples, 0, samples.Length);
        foreach (AudioSource source in FindObjectsOfType<AudioSource>())
        {
            source.GetSpectrumData(SourceSamples, 0, FFTWindow.BlackmanHarris);
            for (int i = 0; i < samples.Length; i++)
                samples[i] += SourceSamples[i];
        }
    }

    protected void Update()
    {
        ReadSpectrum(Samples);
        // Band b sums the bins from where band b-1 ended up to Samples.Length^((b+1)/nBand),
        // each at least one bin wide.
        int from = 0;
        for (int b = 0; b < nBand; b++)
        {
            int to = Mathf.Min(Samples.Length, Mathf.Max(from + 1, (int)Math.Pow(Samples.Length, (b + 1) / (double)nBand)));
            float value = 0;
            for (int i = from; i < to; i++)
                value += Samples[i];
            from = to;
            FadingSpectrum[b] = Mathf.Max(value, FadingSpectrum[b] * (1 - Mathf.Clamp01(Fading * Time.deltaTime)));
        }
    }
}
