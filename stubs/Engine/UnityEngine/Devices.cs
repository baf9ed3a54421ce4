// Stand-in for UnityEngine's devices: AudioClip, AudioSource, Microphone, WebCamTexture, Camera and ParticleSystem.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float[] m_Data;
        private int m_Channels;
        private int m_Frequency;

        private AudioClip()
        {
        }

        public int samples
        {
            get { return m_Data.Length / m_Channels; }
        }

        public int channels
        {
            get { return m_Channels; }
        }

        public int frequency
        {
            get { return m_Frequency; }
        }

        public float length
        {
            get { return m_Frequency > 0 ? (float)samples / m_Frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Channels = Math.Max(1, channels);
            clip.m_Frequency = frequency;
            clip.m_Data = new float[lengthSamples * clip.m_Channels];
            return clip;
        }

        // Fills data from offsetSamples on, wrapping at the clip's end as Unity does.
        public bool GetData(float[] data, int offsetSamples)
        {
            if (m_Data.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = m_Data[(start + i) % m_Data.Length];
            }
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (m_Data.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length; i++)
            {
                m_Data[(start + i) % m_Data.Length] = data[i];
            }
            return true;
        }

        /// <summary>
        /// This returns true but keeps every sample, so GetData still reads them afterwards,
        /// whereas Unity frees the clip's sample data.
        /// </summary>
        public bool UnloadAudioData()
        {
            return true;
        }

        // Reads a PCM WAV (8, 16, 24 or 32 bit) into a clip.
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            int channels = 1;
            int rate = 44100;
            int bits = 16;
            int pos = 12;
            while (pos + 8 <= wav.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                int body = pos + 8;
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(wav, body + 2);
                    rate = BitConverter.ToInt32(wav, body + 4);
                    bits = BitConverter.ToInt16(wav, body + 14);
                }
                else if (id == "data")
                {
                    int bytesPerSample = bits / 8;
                    int count = Math.Min(size, wav.Length - body) / bytesPerSample;
                    AudioClip clip = Create(name, count / Math.Max(1, channels), channels, rate, false);
                    for (int i = 0; i < clip.m_Data.Length; i++)
                    {
                        int o = body + i * bytesPerSample;
                        switch (bits)
                        {
                            case 8:
                                clip.m_Data[i] = (wav[o] - 128) / 128f;
                                break;
                            case 24:
                                clip.m_Data[i] = ((wav[o] << 8 | wav[o + 1] << 16 | wav[o + 2] << 24) >> 8) / 8388608f;
                                break;
                            case 32:
                                clip.m_Data[i] = BitConverter.ToSingle(wav, o);
                                break;
                            default:
                                clip.m_Data[i] = BitConverter.ToInt16(wav, o) / 32768f;
                                break;
                        }
                    }
                    return clip;
                }
                pos = body + size + (size & 1);
            }
            return Create(name, 0, channels, rate, false);
        }

        // Mono samples at the given frequency, resampled from this clip.
        internal float[] Resample(int frequency)
        {
            int frames = samples;
            int outFrames = m_Frequency > 0 ? (int)((long)frames * frequency / m_Frequency) : 0;
            float[] result = new float[outFrames];
            for (int i = 0; i < outFrames; i++)
            {
                int src = (int)((long)i * m_Frequency / frequency);
                float sum = 0f;
                for (int c = 0; c < m_Channels; c++)
                {
                    sum += m_Data[src * m_Channels + c];
                }
                result[i] = sum / m_Channels;
            }
            return result;
        }
    }

    /// <summary>
    /// Nothing is heard here: playback is clock arithmetic on Time.realtimeSinceStartup, and
    /// volume, mute and a one-shot's volumeScale change nothing, whereas Unity mixes them into the
    /// audio output.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Playing;
        private float m_StartedAt;
        private float m_PausedAt;
        private bool m_Paused;
        private float m_OneShotUntil;

        public float volume = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                m_Playing = false;
            }
        }

        private static float Now
        {
            get { return Time.realtimeSinceStartup; }
        }

        public bool isPlaying
        {
            get
            {
                if (Now < m_OneShotUntil)
                {
                    return true;
                }
                if (!m_Playing || m_Paused || m_Clip == null)
                {
                    return false;
                }
                if (!loop && Now - m_StartedAt >= m_Clip.length)
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        public float time
        {
            get
            {
                if (m_Clip == null || m_Clip.length <= 0f || (!m_Playing && !m_Paused))
                {
                    return 0f;
                }
                float t = (m_Paused ? m_PausedAt : Now) - m_StartedAt;
                return loop ? t % m_Clip.length : Math.Min(t, m_Clip.length);
            }
            set
            {
                float now = m_Paused ? m_PausedAt : Now;
                m_StartedAt = now - value;
            }
        }

        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            m_Playing = true;
            m_Paused = false;
            m_StartedAt = Now;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_OneShotUntil = 0f;
        }

        public void Pause()
        {
            if (m_Playing && !m_Paused)
            {
                m_Paused = true;
                m_PausedAt = Now;
            }
        }

        public void UnPause()
        {
            if (m_Paused)
            {
                m_Paused = false;
                m_StartedAt += Now - m_PausedAt;
            }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
            {
                m_OneShotUntil = Math.Max(m_OneShotUntil, Now + clip.length);
            }
        }

        internal override void OnHierarchyActive()
        {
            if (playOnAwake && m_Enabled && m_Clip != null)
            {
                Play();
            }
        }

        internal override void OnHierarchyInactive()
        {
            Stop();
        }
    }

    // One microphone; its recording is the WAV file EngineHost.MicrophoneWav names (looped), else silence.
    public static class Microphone
    {
        private static AudioClip s_Clip;
        private static bool s_Loop;
        private static float s_StartedAt;
        private static bool s_Recording;

        /// <summary>
        /// This is always the single name "Microphone", whatever the machine has, unlike Unity,
        /// which lists the recording devices it finds.
        /// </summary>
        public static string[] devices
        {
            get { return new string[] { "Microphone" }; }
        }

        /// <summary>
        /// deviceName is ignored here and in the other methods. The whole clip is filled at once,
        /// so GetData can read samples past GetPosition, whereas Unity writes samples into the clip
        /// as they are captured.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            AudioClip clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            string wav = EngineHost.MicrophoneWav;
            if (!string.IsNullOrEmpty(wav) && File.Exists(wav))
            {
                float[] source = AudioClip.FromWav("Microphone", File.ReadAllBytes(wav)).Resample(frequency);
                if (source.Length > 0)
                {
                    float[] data = new float[clip.samples];
                    for (int i = 0; i < data.Length; i++)
                    {
                        data[i] = source[i % source.Length];
                    }
                    clip.SetData(data, 0);
                }
            }
            s_Clip = clip;
            s_Loop = loop;
            s_StartedAt = Time.realtimeSinceStartup;
            s_Recording = true;
            return clip;
        }

        public static void End(string deviceName)
        {
            s_Recording = false;
        }

        public static bool IsRecording(string deviceName)
        {
            if (s_Recording && !s_Loop && GetPosition(deviceName) >= s_Clip.samples)
            {
                s_Recording = false;
            }
            return s_Recording;
        }

        // The sample the recording has reached: real time at the clip's frequency, wrapping when looping.
        public static int GetPosition(string deviceName)
        {
            if (!s_Recording || s_Clip == null || s_Clip.samples == 0)
            {
                return 0;
            }
            long reached = (long)((Time.realtimeSinceStartup - s_StartedAt) * s_Clip.frequency);
            return s_Loop ? (int)(reached % s_Clip.samples) : (int)Math.Min(reached, s_Clip.samples);
        }
    }

    public struct WebCamDevice
    {
        internal string m_Name;
        internal bool m_IsFrontFacing;

        public string name
        {
            get { return m_Name; }
        }

        public bool isFrontFacing
        {
            get { return m_IsFrontFacing; }
        }
    }

    public sealed class WebCamTexture : Texture
    {
        private readonly int m_RequestedWidth;
        private readonly int m_RequestedHeight;
        private bool m_Playing;

        // 16x16 until the camera plays, as in Unity.
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            m_RequestedWidth = requestedWidth;
            m_RequestedHeight = requestedHeight;
            m_Width = 16;
            m_Height = 16;
        }

        /// <summary>
        /// This is always one front-facing device named FrontCamera, unlike Unity, which lists the
        /// cameras present.
        /// </summary>
        public static WebCamDevice[] devices
        {
            get { return new WebCamDevice[] { new WebCamDevice { m_Name = "FrontCamera", m_IsFrontFacing = true } }; }
        }

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        /// <summary>
        /// This takes the requested size exactly, or 640x480 when none is given, whereas Unity may
        /// pick another resolution that the camera supports.
        /// </summary>
        public void Play()
        {
            m_Playing = true;
            m_Width = m_RequestedWidth > 0 ? m_RequestedWidth : 640;
            m_Height = m_RequestedHeight > 0 ? m_RequestedHeight : 480;
        }

        public void Pause()
        {
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        internal override void OnObjectDestroyed()
        {
            m_Playing = false;
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    /// <summary>
    /// This holds settings only and renders nothing, unlike a Unity camera.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float depth;
        public bool orthographic;
        public bool useOcclusionCulling = true;
        public int cullingMask = -1;
        public bool allowHDR = true;
        public bool allowMSAA = true;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
    }

    // A particle system that draws nothing: the settings the code reads keep Unity's defaults.
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float curveMultiplier;
        }

        public sealed class EmissionModule
        {
            public bool enabled = true;
            public MinMaxCurve rateOverTime = new MinMaxCurve { curveMultiplier = 10f };
        }

        public sealed class MainModule
        {
            public bool loop = true;
            public float duration = 5f;
            public float startDelayMultiplier;
            public float startLifetimeMultiplier = 5f;
        }

        private readonly EmissionModule m_Emission = new EmissionModule();
        private readonly MainModule m_Main = new MainModule();
        private bool m_Playing;

        public EmissionModule emission
        {
            get { return m_Emission; }
        }

        public MainModule main
        {
            get { return m_Main; }
        }

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        /// <summary>
        /// isPlaying stays true from here on, because duration and loop are never read, whereas a
        /// non-looping Unity system stops once its duration has passed and its particles have died.
        /// </summary>
        public void Play()
        {
            m_Playing = true;
        }
    }
}
