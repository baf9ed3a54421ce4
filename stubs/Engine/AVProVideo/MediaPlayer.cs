// Stand-in for RenderHeads.Media.AVProVideo.MediaPlayer: fetches a video, reads its length, and plays a clock over it with AVPro's events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        bool IsPlaying();

        void Play();

        void Pause();

        void Seek(float timeMs);

        float GetCurrentTimeMs();

        void SetVolume(float volume);
    }

    public interface IMediaInfo
    {
        long GetDurationMs();
    }

    public interface IMediaProducer
    {
        Texture GetTexture(int index);
    }

    public class Resampler
    {
        public Texture[] OutputTexture;
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo, IMediaProducer
    {
        public enum FileLocation
        {
            AbsolutePathOrURL
        }

        private static readonly HttpClient s_Http = new HttpClient();

        public string m_VideoPath;
        public bool m_Resample;

        private MediaPlayerEvent m_Events;
        private List<KeyValuePair<MediaPlayerEvent.EventType, ErrorCode>> m_Pending = new List<KeyValuePair<MediaPlayerEvent.EventType, ErrorCode>>();
        private Task<byte[]> m_Loading;
        private bool m_AutoPlay;
        private bool m_Ready;
        private bool m_Playing;
        private bool m_StartedSent;
        private long m_DurationMs;
        private float m_TimeMs;
        private float m_Volume = 1f;
        private Texture2D m_Frame;

        public MediaPlayerEvent Events
        {
            get { return m_Events ?? (m_Events = new MediaPlayerEvent()); }
        }

        public IMediaControl Control
        {
            get { return this; }
        }

        public IMediaInfo Info
        {
            get { return this; }
        }

        public IMediaProducer TextureProducer
        {
            get { return this; }
        }

        public Resampler FrameResampler
        {
            get { return m_Resample ? new Resampler { OutputTexture = new Texture[] { m_Frame } } : null; }
        }

        // A clone made from a prefab copies the prefab's fields, so it gets its own event list and queue here.
        private void Awake()
        {
            m_Events = new MediaPlayerEvent();
            m_Pending = new List<KeyValuePair<MediaPlayerEvent.EventType, ErrorCode>>();
        }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            CloseVideo();
            m_VideoPath = path;
            m_AutoPlay = autoPlay;
            m_Loading = path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
                ? s_Http.GetByteArrayAsync(path)
                : File.ReadAllBytesAsync(path);
            Queue(MediaPlayerEvent.EventType.StartedBuffering);
            return true;
        }

        public void CloseVideo()
        {
            m_Loading = null;
            m_Ready = false;
            m_Playing = false;
            m_StartedSent = false;
            m_DurationMs = 0;
            m_TimeMs = 0f;
            m_Frame = null;
            m_Pending.Clear();
        }

        public void Stop()
        {
            m_Playing = false;
            m_TimeMs = 0f;
        }

        public bool IsPlaying()
        {
            return m_Playing;
        }

        public void Play()
        {
            if (!m_Ready || m_TimeMs >= m_DurationMs)
            {
                return;
            }
            m_Playing = true;
            if (!m_StartedSent)
            {
                m_StartedSent = true;
                Queue(MediaPlayerEvent.EventType.Started);
            }
        }

        public void Pause()
        {
            m_Playing = false;
        }

        public void Seek(float timeMs)
        {
            if (!m_Ready)
            {
                return;
            }
            m_TimeMs = Math.Max(0f, Math.Min(timeMs, m_DurationMs));
            Queue(MediaPlayerEvent.EventType.FinishedSeeking);
        }

        public float GetCurrentTimeMs()
        {
            return m_TimeMs;
        }

        public void SetVolume(float volume)
        {
            // The volume is only stored and no sound plays here, unlike AVPro, where this sets the
            // audio volume.
            m_Volume = volume;
        }

        public long GetDurationMs()
        {
            return m_DurationMs;
        }

        public Texture GetTexture(int index)
        {
            // Always the blank texture made when loading finished, unlike AVPro, which returns the
            // current video frame.
            return m_Frame;
        }

        private void Update()
        {
            if (m_Loading != null && m_Loading.IsCompleted)
            {
                FinishLoading();
            }
            if (m_Playing)
            {
                // Playing only moves a clock by the frame time; no frame is decoded, unlike AVPro,
                // which decodes and renders the video.
                m_TimeMs += Time.deltaTime * 1000f;
                if (m_TimeMs >= m_DurationMs)
                {
                    m_TimeMs = m_DurationMs;
                    m_Playing = false;
                    Queue(MediaPlayerEvent.EventType.FinishedPlaying);
                }
            }
            while (m_Pending.Count > 0)
            {
                KeyValuePair<MediaPlayerEvent.EventType, ErrorCode> next = m_Pending[0];
                m_Pending.RemoveAt(0);
                Events.Invoke(this, next.Key, next.Value);
            }
        }

        private void FinishLoading()
        {
            Task<byte[]> loading = m_Loading;
            m_Loading = null;
            Mp4Header header = loading.IsCompletedSuccessfully ? Mp4Header.Read(loading.Result) : null;
            if (header == null)
            {
                Debug.LogError("MediaPlayer can not open '" + m_VideoPath + "': " + (loading.Exception != null ? loading.Exception.GetBaseException().Message : "no mvhd box"));
                Queue(MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                return;
            }
            m_DurationMs = header.DurationMs;
            m_Ready = true;
            m_Frame = new Texture2D(Math.Max(header.Width, 1), Math.Max(header.Height, 1));
            m_Frame.name = m_VideoPath;
            Queue(MediaPlayerEvent.EventType.MetaDataReady);
            Queue(MediaPlayerEvent.EventType.ReadyToPlay);
            Queue(MediaPlayerEvent.EventType.FinishedBuffering);
            if (m_AutoPlay)
            {
                Play();
            }
            Queue(MediaPlayerEvent.EventType.FirstFrameReady);
        }

        private void Queue(MediaPlayerEvent.EventType eventType, ErrorCode errorCode = ErrorCode.None)
        {
            m_Pending.Add(new KeyValuePair<MediaPlayerEvent.EventType, ErrorCode>(eventType, errorCode));
        }
    }
}
