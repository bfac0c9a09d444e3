// Stand-in for the RhythmTool plug-in (not available here): analyses the clip's samples (FFT band magnitudes, spectral flux,
// beats from the flux autocorrelation) and follows playback through an AudioSource. Beat is src/Beat.cs.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnalysisData
{
    public float[] magnitude = new float[0];
    public float[] flux = new float[0];
}

public class RhythmTool : MonoBehaviour
{
    public const int frameSpacing = 1024;

    public event Action SongLoaded;
    public AnalysisData low = new AnalysisData(), mid = new AnalysisData(), high = new AnalysisData(), all = new AnalysisData();
    public Dictionary<int, Beat> beats = new Dictionary<int, Beat>();
    public float bpm;
    public bool songLoaded { get; private set; }
    public int totalFrames { get; private set; }
    public int currentFrame { get; private set; }
    public float interpolation { get; private set; }

    AudioClip clip;
    AudioSource source;

    public AudioClip audioClip
    {
        get => clip;
        set
        {
            clip = value;
            songLoaded = false;
            currentFrame = 0;
            interpolation = 0;
            if (clip == null) return;
            Analyze();
            songLoaded = true;
            SongLoaded?.Invoke();
        }
    }

    public void Play()
    {
        if (source == null) source = GetComponent<AudioSource>();
        if (source == null) source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.Play();
    }

    void Update()
    {
        if (!songLoaded || source == null || !source.isPlaying) return;
        float pos = source.time * clip.frequency / frameSpacing;
        currentFrame = Math.Min((int)pos, totalFrames);
        interpolation = pos - (int)pos;
    }

    public void DrawDebugLines()
    {
        if (!songLoaded) return;
        AnalysisData[] bands = { low, mid, high };
        for (int i = 0; i < 100 && currentFrame + i + 1 < totalFrames; i++)
        {
            int f = currentFrame + i;
            for (int b = 0; b < bands.Length; b++)
                Debug.DrawLine(new Vector3(i - interpolation, bands[b].magnitude[f] + b * 50), new Vector3(i + 1 - interpolation, bands[b].magnitude[f + 1] + b * 50), Color.black);
            if (beats.ContainsKey(f)) Debug.DrawLine(new Vector3(i - interpolation, 0), new Vector3(i - interpolation, 10), Color.white);
        }
    }

    void Analyze()
    {
        int channels = clip.channels, n = clip.samples;
        float[] data = new float[n * channels];
        clip.GetData(data, 0);
        totalFrames = n / frameSpacing;
        int half = frameSpacing / 2;
        float binHz = (float)clip.frequency / frameSpacing;
        var bands = new (AnalysisData data, int from, int to)[]
        {
            (low, 1, Bin(250, binHz, half)), (mid, Bin(250, binHz, half), Bin(2000, binHz, half)),
            (high, Bin(2000, binHz, half), Bin(8000, binHz, half)), (all, 1, half)
        };
        foreach (var b in bands) { b.data.magnitude = new float[totalFrames]; b.data.flux = new float[totalFrames]; }

        double[] re = new double[frameSpacing], im = new double[frameSpacing];
        float[] spec = new float[half], prev = new float[half];
        float[] hann = new float[frameSpacing];
        for (int i = 0; i < frameSpacing; i++) hann[i] = 0.5f - 0.5f * (float)Math.Cos(2 * Math.PI * i / (frameSpacing - 1));
        for (int f = 0; f < totalFrames; f++)
        {
            for (int i = 0; i < frameSpacing; i++)
            {
                float s = 0;
                int at = (f * frameSpacing + i) * channels;
                for (int c = 0; c < channels; c++) s += data[at + c];
                re[i] = s / channels * hann[i];
                im[i] = 0;
            }
            AudioSource.FFT(re, im);
            for (int k = 0; k < half; k++) spec[k] = (float)Math.Sqrt(re[k] * re[k] + im[k] * im[k]);
            foreach (var b in bands)
            {
                float m = 0, fl = 0;
                for (int k = b.from; k < b.to; k++) { m += spec[k]; fl += Math.Max(0, spec[k] - prev[k]); }
                b.data.magnitude[f] = m;
                b.data.flux[f] = fl;
            }
            (prev, spec) = (spec, prev);
        }
        FindBeats(all.flux);
    }

    static int Bin(float hz, float binHz, int half) => Math.Min(half, Math.Max(1, (int)(hz / binHz)));

    void FindBeats(float[] flux)
    {
        beats.Clear();
        bpm = 0;
        float fps = (float)clip.frequency / frameSpacing;
        int minLag = Math.Max(2, (int)(fps * 60 / 180)), maxLag = (int)Math.Ceiling(fps * 60 / 80);
        if (totalFrames < maxLag * 2 + 2) return;
        float mean = 0;
        for (int i = 0; i < totalFrames; i++) mean += flux[i];
        mean /= totalFrames;
        float[] ac = new float[maxLag + 2];
        for (int lag = minLag - 1; lag <= maxLag + 1; lag++)
            for (int i = 0; i + lag < totalFrames; i++) ac[lag] += (flux[i] - mean) * (flux[i + lag] - mean);
        int best = minLag;
        for (int lag = minLag; lag <= maxLag; lag++) if (ac[lag] > ac[best]) best = lag;
        if (ac[best] <= 0) return;
        float curve = ac[best - 1] - 2 * ac[best] + ac[best + 1];
        float period = best + (curve < 0 ? 0.5f * (ac[best - 1] - ac[best + 1]) / curve : 0);
        bpm = 60 * fps / period;

        int bestPhase = 0;
        float bestScore = -1;
        for (int p = 0; p < best; p++)
        {
            float score = 0;
            for (float t = p; (int)Math.Round(t) < totalFrames; t += period) score += flux[(int)Math.Round(t)];
            if (score > bestScore) { bestScore = score; bestPhase = p; }
        }
        for (float t = bestPhase; (int)Math.Round(t) < totalFrames;)
        {
            int at = (int)Math.Round(t), from = Math.Max(0, at - 2), to = Math.Min(totalFrames - 1, at + 2);
            for (int i = from; i <= to; i++) if (flux[i] > flux[at] && flux[i] > mean) at = i;
            beats[at] = new Beat(period, bpm, at);
            t = at + period;
        }
    }
}
