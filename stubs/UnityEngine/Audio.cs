// Stand-in for UnityEngine's audio (Unity engine is not available here): clips hold real samples; AudioSource keeps state and time on the simulated clock (no device output) and analyses the clip's samples for real.
using System;
using System.IO;

namespace UnityEngine
{
    public enum FFTWindow { BlackmanHarris }

    public class AudioClip : Object
    {
        float[] data = new float[0];
        int m_Channels = 1, m_Frequency = 44100;

        public int samples { get { return data.Length / m_Channels; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        public float length { get { return (float)samples / m_Frequency; } }

        /// <summary>
        /// The stream argument is ignored here; in Unity, stream true marks a clip whose data is
        /// generated on the fly.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            clip.data = new float[lengthSamples * channels];
            return clip;
        }

        public bool LoadAudioData() { return true; }

        public bool GetData(float[] data, int offsetSamples)
        {
            for (int i = 0; i < data.Length; i++)
            {
                int j = offsetSamples * m_Channels + i;
                data[i] = j >= 0 && j < this.data.Length ? this.data[j] : 0;
            }
            return true;
        }


        // Reads a RIFF .wav (PCM 8/16/24/32-bit or 32/64-bit float) into interleaved float samples.
        public static AudioClip LoadWav(string filePath)
        {
            byte[] b = File.ReadAllBytes(filePath);
            int format = 1, channels = 1, rate = 44100, bits = 16, pos = 12;
            AudioClip clip = Create(Path.GetFileNameWithoutExtension(filePath), 0, 1, rate, false);
            while (pos + 8 <= b.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4), p = pos + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToUInt16(b, p);
                    channels = BitConverter.ToUInt16(b, p + 2);
                    rate = BitConverter.ToInt32(b, p + 4);
                    bits = BitConverter.ToUInt16(b, p + 14);
                    if (format == 0xFFFE) format = BitConverter.ToUInt16(b, p + 24);
                }
                else if (id == "data")
                {
                    int bytes = bits / 8, n = Math.Min(size, b.Length - p) / bytes;
                    float[] s = new float[n - n % channels];
                    for (int i = 0; i < s.Length; i++)
                    {
                        int q = p + i * bytes;
                        if (format == 3) s[i] = bits == 64 ? (float)BitConverter.ToDouble(b, q) : BitConverter.ToSingle(b, q);
                        else if (bits == 8) s[i] = (b[q] - 128) / 128f;
                        else if (bits == 16) s[i] = BitConverter.ToInt16(b, q) / 32768f;
                        else if (bits == 24) s[i] = ((b[q] << 8 | b[q + 1] << 16 | b[q + 2] << 24) >> 8) / 8388608f;
                        else s[i] = BitConverter.ToInt32(b, q) / 2147483648f;
                    }
                    clip.data = s;
                    clip.m_Channels = channels;
                    clip.m_Frequency = rate;
                }
                pos = p + size + (size & 1);
            }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        bool m_Playing, m_Paused;
        float m_Time, m_Delay, m_Clock, m_OneShotEnd;

        // Advances the play position by the unscaled time passed since the last look.
        void Sync()
        {
            float now = Time.unscaledTime, dt = Math.Max(0, now - m_Clock);
            m_Clock = now;
            if (!m_Playing || m_Paused) return;
            float wait = Math.Min(m_Delay, dt);
            m_Delay -= wait;
            m_Time += (dt - wait) * pitch;
            float len = clip == null ? 0 : clip.length;
            // This stub has no loop setting, so playback always stops at the clip's end and time
            // returns to 0; Unity starts the clip again from the beginning when AudioSource.loop
            // is set.
            if (m_Time >= len) { m_Playing = false; m_Time = 0; }
        }

        public bool isPlaying { get { Sync(); return (m_Playing && !m_Paused) || Time.unscaledTime < m_OneShotEnd; } }
        public float time { get { Sync(); return m_Time; } set { Sync(); m_Time = Math.Max(0, value); } }

        public void Play() { PlayDelayed(0); }
        // Plays from the current time (0 after Stop or the clip's end, or where time was set).
        public void PlayDelayed(float delay)
        {
            Sync();
            m_Playing = true; m_Paused = false; m_Delay = Math.Max(0, delay);
        }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            // volumeScale is ignored, and the one-shot only keeps isPlaying true for the clip's
            // length at the current pitch without ever reaching GetOutputData; in Unity the clip
            // is heard at volume times volumeScale.
            if (clip != null) m_OneShotEnd = Math.Max(m_OneShotEnd, Time.unscaledTime + clip.length / Math.Abs(pitch));
        }
        public void Stop() { Sync(); m_Playing = false; m_Paused = false; m_Time = 0; m_OneShotEnd = 0; }
        public void Pause() { Sync(); m_Paused = true; }
        public void UnPause() { Sync(); m_Paused = false; }

        // The last samples.Length samples of the channel heard up to the current time (zeros when silent).
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
            Sync();
            if (!m_Playing || m_Paused || m_Delay > 0 || clip == null) return;
            int ch = clip.channels, c = Math.Min(channel, ch - 1);
            float[] buf = new float[samples.Length * ch];
            clip.GetData(buf, (int)(m_Time * clip.frequency) - samples.Length);
            for (int i = 0; i < samples.Length; i++) samples[i] = buf[i * ch + c] * volume;
        }

        // Magnitudes of an FFT over the last 2 * samples.Length output samples, windowed.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            // The window argument is ignored and Blackman-Harris is always applied, whereas Unity
            // applies the FFTWindow passed in.
            int n = samples.Length * 2;
            float[] x = new float[n];
            GetOutputData(x, channel);
            double[] re = new double[n], im = new double[n];
            for (int i = 0; i < n; i++) re[i] = x[i] * BlackmanHarris(i, n);
            FFT(re, im);
            for (int k = 0; k < samples.Length; k++) samples[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / samples.Length);
        }

        static double BlackmanHarris(int i, int n)
        {
            double t = 2 * Math.PI * i / (n - 1);
            return 0.35875 - 0.48829 * Math.Cos(t) + 0.14128 * Math.Cos(2 * t) - 0.01168 * Math.Cos(3 * t);
        }

        // In-place radix-2 FFT; n must be a power of two.
        internal static void FFT(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1) j ^= bit;
                j ^= bit;
                if (i < j) { double t = re[i]; re[i] = re[j]; re[j] = t; t = im[i]; im[i] = im[j]; im[j] = t; }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double a = -2 * Math.PI / len;
                for (int i = 0; i < n; i += len)
                    for (int k = 0; k < len / 2; k++)
                    {
                        double c = Math.Cos(a * k), s = Math.Sin(a * k);
                        int u = i + k, v = u + len / 2;
                        double vr = re[v] * c - im[v] * s, vi = re[v] * s + im[v] * c;
                        re[v] = re[u] - vr; im[v] = im[u] - vi;
                        re[u] += vr; im[u] += vi;
                    }
            }
        }
    }
}
