// Stand-in for YouMe.YouMeVoiceAPI: the voice/video room client, answering Init/Join/Leave with the SDK's events sent to the callback object.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace YouMe
{
    public class YouMeVoiceAPI
    {
        private static YouMeVoiceAPI s_Instance;

        private string m_CallbackName;
        private bool m_Inited;
        private string m_UserId;
        private string m_RoomId;
        private bool m_Capturing;
        private bool m_MicrophoneMute;
        private bool m_SpeakerMute;
        private uint m_Volume = 100;
        private int m_VideoWidth;
        private int m_VideoHeight;
        private readonly Dictionary<string, object> m_Options = new Dictionary<string, object>();

        public static YouMeVoiceAPI GetInstance()
        {
            return s_Instance ?? (s_Instance = new YouMeVoiceAPI());
        }

        public void SetCallback(string callbackObjectName)
        {
            m_CallbackName = callbackObjectName;
        }

        public YouMeErrorCode Init(string appKey, string appSecret, YOUME_RTC_SERVER_REGION serverRegion, string extServerRegionName)
        {
            if (string.IsNullOrEmpty(appKey) || string.IsNullOrEmpty(appSecret))
            {
                return YouMeErrorCode.YOUME_ERROR_INVALID_PARAM;
            }
            m_Inited = true;
            SendEvent(YouMeEvent.YOUME_EVENT_INIT_OK, string.Empty, string.Empty);
            return YouMeErrorCode.YOUME_SUCCESS;
        }

        public YouMeErrorCode UnInit()
        {
            m_Inited = false;
            m_RoomId = null;
            m_Capturing = false;
            return YouMeErrorCode.YOUME_SUCCESS;
        }

        // The role enum (YouMeUserRole) ships with the game's own YouMe sources, so it is taken here as an Enum.
        public YouMeErrorCode JoinChannelSingleMode(string userId, string channelId, System.Enum userRole, bool autoReceiveVideo)
        {
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(channelId))
            {
                return YouMeErrorCode.YOUME_ERROR_INVALID_PARAM;
            }
            if (!m_Inited || m_RoomId != null)
            {
                return YouMeErrorCode.YOUME_ERROR_WRONG_STATE;
            }
            m_UserId = userId;
            m_RoomId = channelId;
            SendEvent(YouMeEvent.YOUME_EVENT_JOIN_OK, channelId, userId);
            return YouMeErrorCode.YOUME_SUCCESS;
        }

        public YouMeErrorCode LeaveChannelAll()
        {
            if (m_RoomId == null)
            {
                return YouMeErrorCode.YOUME_ERROR_WRONG_STATE;
            }
            string roomId = m_RoomId;
            m_RoomId = null;
            SendEvent(YouMeEvent.YOUME_EVENT_LEAVED_ALL, roomId, m_UserId);
            return YouMeErrorCode.YOUME_SUCCESS;
        }

        // Answers with OnMemberChange listing the members of this process in the channel (only this client can be there).
        public YouMeErrorCode GetChannelUserList(string channelId, int maxCount, bool notifyMemberChange)
        {
            if (!m_Inited)
            {
                return YouMeErrorCode.YOUME_ERROR_WRONG_STATE;
            }
            List<object> members = new List<object>();
            if (channelId == m_RoomId && maxCount > 0)
            {
                members.Add(new { isJoin = true, userid = m_UserId });
            }
            YouMePump.Send(m_CallbackName, "OnMemberChange", JsonConvert.SerializeObject(new { memchange = members }));
            return YouMeErrorCode.YOUME_SUCCESS;
        }

        public YouMeErrorCode StartCapture()
        {
            m_Capturing = m_Inited;
            return m_Inited ? YouMeErrorCode.YOUME_SUCCESS : YouMeErrorCode.YOUME_ERROR_WRONG_STATE;
        }

        public YouMeErrorCode StopCapture()
        {
            m_Capturing = false;
            return m_Inited ? YouMeErrorCode.YOUME_SUCCESS : YouMeErrorCode.YOUME_ERROR_WRONG_STATE;
        }

        public YouMeErrorCode SetListenOtherVoice(string userId, bool isOn)
        {
            // userId and isOn are ignored here; this stub only reports whether a room is joined,
            // whereas the SDK turns listening to that user's voice on or off.
            return m_RoomId != null ? YouMeErrorCode.YOUME_SUCCESS : YouMeErrorCode.YOUME_ERROR_WRONG_STATE;
        }

        public void SetSpeakerMute(bool mute)
        {
            m_SpeakerMute = mute;
        }

        public void SetMicrophoneMute(bool mute)
        {
            m_MicrophoneMute = mute;
        }

        public void SetVolume(uint volume)
        {
            m_Volume = volume;
        }

        public YouMeErrorCode SetVideoLocalResolution(int width, int height)
        {
            m_VideoWidth = width;
            m_VideoHeight = height;
            return YouMeErrorCode.YOUME_SUCCESS;
        }

        public YouMeErrorCode SetVideoNetResolution(int width, int height)
        {
            return SetOption("netResolution", width + "x" + height);
        }

        public YouMeErrorCode SetMixVideoSize(int width, int height)
        {
            return SetOption("mixSize", width + "x" + height);
        }

        public YouMeErrorCode AddMixOverlayVideo(string userId, int x, int y, int z, int width, int height)
        {
            return SetOption("mix:" + userId, new int[] { x, y, z, width, height });
        }

        public YouMeErrorCode SetVideoFrameRawCbEnabled(bool enabled)
        {
            return SetOption("videoFrameRawCb", enabled);
        }

        public YouMeErrorCode SetReleaseMicWhenMute(bool enabled)
        {
            return SetOption("releaseMicWhenMute", enabled);
        }

        public YouMeErrorCode SetVadCallbackEnabled(bool enabled)
        {
            return SetOption("vadCallback", enabled);
        }

        // A frame is produced for the local user while it is in a room and capturing.
        internal bool ProducesVideo(string userId, out int width, out int height)
        {
            width = System.Math.Max(m_VideoWidth, 1);
            height = System.Math.Max(m_VideoHeight, 1);
            return m_RoomId != null && m_Capturing && userId == m_UserId;
        }

        private YouMeErrorCode SetOption(string name, object value)
        {
            m_Options[name] = value;
            return YouMeErrorCode.YOUME_SUCCESS;
        }

        private void SendEvent(YouMeEvent eventType, string channelId, string param)
        {
            YouMePump.Send(m_CallbackName, "OnEvent", (int)eventType + ",0," + channelId + "," + param);
        }
    }
}
