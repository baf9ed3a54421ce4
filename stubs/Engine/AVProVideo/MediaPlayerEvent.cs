// Stand-in for RenderHeads.Media.AVProVideo.MediaPlayerEvent and ErrorCode: the media player's event list and its error codes.
using System;
using System.Collections.Generic;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None = 0,
        LoadFailed = 100
    }

    /// <summary>
    /// Listeners are kept in a plain delegate list here, unlike AVPro, where this class is a
    /// UnityEvent.
    /// </summary>
    public class MediaPlayerEvent
    {
        public enum EventType
        {
            MetaDataReady,
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying,
            Error,
            FinishedSeeking,
            StartedBuffering,
            FinishedBuffering
        }

        private readonly List<Action<MediaPlayer, EventType, ErrorCode>> m_Listeners = new List<Action<MediaPlayer, EventType, ErrorCode>>();

        public void AddListener(Action<MediaPlayer, EventType, ErrorCode> listener)
        {
            m_Listeners.Add(listener);
        }

        public void RemoveListener(Action<MediaPlayer, EventType, ErrorCode> listener)
        {
            m_Listeners.Remove(listener);
        }

        public void Invoke(MediaPlayer player, EventType eventType, ErrorCode errorCode)
        {
            foreach (Action<MediaPlayer, EventType, ErrorCode> listener in m_Listeners.ToArray())
            {
                listener(player, eventType, errorCode);
            }
        }
    }
}
