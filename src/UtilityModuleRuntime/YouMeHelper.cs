/*
 * Connects the YouMeVoiceAPI voice and video SDK to the internal IInternalYouMeUtility module.
 * OnEvent queues each SDK event string, and Update replays one per frame through
 * ParseEventOnMainThread. m_ChannelState follows what the SDK has reported, while
 * m_LocalChannelState follows what the caller asked for. Because of this split, a join requested
 * while the SDK has not fully left is replayed when LEAVED_ALL or JOIN_FAILED arrives. Each user's
 * video goes from a YouMeTexture render callback into the internal module.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using YouMe;
using LitJson;

namespace UtilityModuleRuntime
{
    public class YouMeHelper : MonoBehaviour, UtilityModule.IYouMeHelper
    {
        [SerializeField] private string m_AppKey = "YOUR_YOUME_APP_KEY";
        [SerializeField] private string m_AppSecret = "YOUR_YOUME_APP_SECRET";

        private UtilityModule.IInternalYouMeUtility m_YouMeUtility;
        /// <summary>
        /// Channel state as set from SDK results and events: LEAVED, JOINING, JOINED or
        /// LEAVING_ALL.
        /// </summary>
        private YouMe.ChannelState m_ChannelState;

        /// <summary>
        /// 回调队列
        /// </summary>
        private List<Action> m_callbackList = new List<Action>();

        /// <summary>
        /// Users whose render texture has been set up, each mapped to 1; cleared on every fresh
        /// join.
        /// </summary>
        private Dictionary<string, int> m_userIds = new Dictionary<string, int>();

        /// <summary>
        /// Moving average of unscaled frame time that closes 10% of the gap each frame: from 0 at
        /// 0.016 s per frame it becomes 0.0016, then 0.00304.
        /// </summary>
        float m_deltaTime = 0.0f;

        /// <summary>
        /// Arguments of the last JoinChannel call, kept so that call can be replayed after a leave
        /// or failure.
        /// </summary>
        private RoomInfo m_SelfRoomInfo;

        /// <summary>
        /// Desired mute flag, starting muted; the same value drives both speaker and microphone
        /// mute.
        /// </summary>
        private bool m_CurMicrophoneMute;

        /// <summary>
        /// Caller's intent: Level after leaving, Joining while a join waits for the SDK, Joined
        /// once the join calls are issued.
        /// </summary>
        private LocalChannelState m_LocalChannelState;

        // Use this for initialization
        void Start()
        {
            m_YouMeUtility = UtilityModule.UtilityManagerHelper.GetInternalModule<UtilityModule.IInternalYouMeUtility>();
            m_ChannelState = ChannelState.CHANNEL_STATE_LEAVED;
            m_CurMicrophoneMute = true;   
            
            m_SelfRoomInfo = new RoomInfo();

            m_LocalChannelState = LocalChannelState.Level;

            // The callback target is set before Init; the later INIT_OK event makes
            // ParseEventOnMainThread call InitChannel.
            YouMeVoiceAPI.GetInstance().SetCallback(this.gameObject.name);
            Debug.Log("call init");
            YouMeErrorCode resultCode = YouMeVoiceAPI.GetInstance().Init(m_AppKey, m_AppSecret, YOUME_RTC_SERVER_REGION.RTC_CN_SERVER, "");
            if (resultCode != YouMeErrorCode.YOUME_SUCCESS)
            {
                Debug.Log("init error:" + resultCode);
            }
        }

        private void OnApplicationQuit()
        {
            // Releases the SDK when the application quits.
            YouMeVoiceAPI.GetInstance().UnInit();
        }

        // Update is called once per frame
        void Update()
        {
            m_deltaTime += (Time.unscaledDeltaTime - m_deltaTime) * 0.1f;
            // Only the oldest queued event runs each frame, so a burst of N events takes N frames
            // to handle.
            if (m_callbackList.Count > 0)
            {
                Action callback = m_callbackList[0];
                m_callbackList.RemoveAt(0);
                callback();
            }
        }

        private void OnEvent(string strParam)
        {
            // The string is only captured here; parsing and state changes happen later inside
            // Update.
            m_callbackList.Add(() =>
            {
                ParseEventOnMainThread(strParam);
            });      
        }

        private void OnMemberChange(string strParam)
        {
            Debug.Log("memChange:" + strParam);
            // Expects a memchange array of objects holding isJoin and userid; each entry is
            // handled at once rather than queued.
            JsonData jsonData = JsonMapper.ToObject(strParam);
            JsonData memChange = jsonData["memchange"];
            for (int i = 0; i < memChange.Count; i++)
            {
                JsonData itemInfo = memChange[i];
                bool isJoin = (bool)itemInfo["isJoin"];
                string userid = (string)itemInfo["userid"];
                ReceiveMemberChange(userid, isJoin);
            }
        }
        /// <summary>
        /// 暂停视频画面播放
        /// </summary>
        /// <param name="userId"></param>
        public void PauseVideoRender(string userId,bool self = false)
        {
            // For the local user, the render is paused only if StopCapture succeeds, so a failed
            // stop leaves the preview running.
            if (self)
            {
                YouMeErrorCode errorCode = YouMeVoiceAPI.GetInstance().StopCapture();
                if (errorCode == YouMeErrorCode.YOUME_SUCCESS)
                {
                    YouMeTexture.GetInstance().PauseVideoRender(userId);
                }
            }
            else
            {            
                YouMeTexture.GetInstance().PauseVideoRender(userId);
            }
        }

        /// <summary>
        /// 恢复视频画面的播放
        /// </summary>
        /// <param name="userId"></param>
        public void ResumeVideoRender(string userId, bool self = false)
        {
            if (self)
            {
                // For the local user, the render resumes only if StartCapture succeeds.
                YouMeErrorCode errorCode = YouMeVoiceAPI.GetInstance().StartCapture();
                if (errorCode == YouMeErrorCode.YOUME_SUCCESS)
                {
                    YouMeTexture.GetInstance().ResumeVideoRender(userId);
                }
            }
            else
            {
                YouMeTexture.GetInstance().ResumeVideoRender(userId);
            }
        }

        public void SetOutputToSpeaker(bool bOutputToSpeaker)
        {
        }

        public void SetListenOtherVoice(string userID, bool isOn)
        {
            // Ignored unless both the SDK state and the local intent are joined; nothing is stored
            // for later.
            if (m_ChannelState == ChannelState.CHANNEL_STATE_JOINED && m_LocalChannelState == LocalChannelState.Joined)
            {
                YouMeVoiceAPI.GetInstance().SetListenOtherVoice(userID, isOn);
            }
        }

        public void SetVolume(uint uiVolume)
        {

        }

        public void SetSpeakerMute(bool bMute)
        {
        }

        public void SetMicrophoneMute(bool bMute)
        {
            // Stored even when not joined, so the JOIN_OK handler can apply it.
            m_CurMicrophoneMute = bMute;
            if (m_ChannelState == ChannelState.CHANNEL_STATE_JOINED && m_LocalChannelState == LocalChannelState.Joined)
            {
                YouMeVoiceAPI.GetInstance().SetSpeakerMute(m_CurMicrophoneMute);
                YouMeVoiceAPI.GetInstance().SetMicrophoneMute(m_CurMicrophoneMute);


            }
        }
        public void JoinChannel(string selfUserID, string roomID, int width, int height)
        {
            m_SelfRoomInfo.selfUserID = selfUserID;
            m_SelfRoomInfo.roomID = roomID;
            m_SelfRoomInfo.width = width;
            m_SelfRoomInfo.height = height;
            // Joining is recorded first; if the SDK is not in the left state, nothing else happens
            // now, and a later LEAVED_ALL or JOIN_FAILED replays this call.
            m_LocalChannelState = LocalChannelState.Joining;
            if (ChannelState.CHANNEL_STATE_LEAVED == m_ChannelState)
            {
                YouMeErrorCode code = YouMeVoiceAPI.GetInstance().SetVideoFrameRawCbEnabled(true);
                Debug.Log("Android  Status:" + code);
                // Local state becomes Joined as soon as the calls are issued, before the SDK
                // confirms.
                m_LocalChannelState = LocalChannelState.Joined;
                YouMeVoiceAPI.GetInstance().SetVideoLocalResolution(width, height);
                YouMeVoiceAPI.GetInstance().SetMixVideoSize(width, height);
                // Overlays the local user's video at 0,0 across the full mix size.
                YouMeVoiceAPI.GetInstance().AddMixOverlayVideo(selfUserID, 0, 0, 0, width, height);
                YouMeVoiceAPI.GetInstance().SetVideoNetResolution(width, height);

                YouMeVoiceAPI.GetInstance().SetReleaseMicWhenMute(true);

                YouMeErrorCode resultCode = YouMeVoiceAPI.GetInstance().JoinChannelSingleMode(selfUserID, roomID, YouMeUserRole.YOUME_USER_TALKER_FREE, true);
                // Only an accepted request moves to JOINING; otherwise m_ChannelState stays
                // LEAVED.
                if (resultCode == YouMeErrorCode.YOUME_SUCCESS)
                {
                    m_ChannelState = ChannelState.CHANNEL_STATE_JOINING;
                }

                // The user list is reset and the local user's texture is created now, without
                // waiting for JOIN_OK.
                m_userIds.Clear();
                Debug.Log("User host " + selfUserID + " join");
                m_userIds.Add(selfUserID, 1);
                UpdateVideoRender(selfUserID);
            }
        }

        private void ParseEventOnMainThread(string strParam)
        {
            // The event string is type,result,channel,param; the limit of 4 keeps commas inside
            // param, so a param of a,b stays one field.
            string[] splits = strParam.Split(new char[] { ',' }, 4);
            if (splits == null)
            {
                return;
            }
            YouMeEvent eventType = (YouMeEvent)int.Parse(splits[0]);
            int resultCode = int.Parse(splits[1]);
            string channelID = splits[2];
            string param = splits[3];
            switch (eventType)
            {
                case YouMeEvent.YOUME_EVENT_INIT_OK:
                    {
                        m_YouMeUtility.InitChannel();
                    }
                    break;
                case YouMeEvent.YOUME_EVENT_JOIN_OK:
                    {
                        // Returns without changing state, so m_ChannelState stays LEAVING_ALL
                        // until LEAVED_ALL arrives.
                        if (ChannelState.CHANNEL_STATE_LEAVING_ALL == m_ChannelState)
                        {
                            return;
                        }
                        m_YouMeUtility.JoinChannel();
                        m_ChannelState = ChannelState.CHANNEL_STATE_JOINED;
                        // Applies the stored mute flag now, because SetMicrophoneMute before
                        // joining only saved it.
                        YouMeVoiceAPI.GetInstance().SetSpeakerMute(m_CurMicrophoneMute);
                        YouMeVoiceAPI.GetInstance().SetVolume(100);
                        YouMeVoiceAPI.GetInstance().SetMicrophoneMute(m_CurMicrophoneMute);
                        YouMeVoiceAPI.GetInstance().SetVadCallbackEnabled(true);            
                        YouMeVoiceAPI.GetInstance().StartCapture();
                        YouMeVoiceAPI.GetInstance().GetChannelUserList(channelID, 100, true);
                    }
                    break;
                case YouMeEvent.YOUME_EVENT_LEAVED_ALL:
                    {
                        m_YouMeUtility.LeaveChannel();
                        m_ChannelState = ChannelState.CHANNEL_STATE_LEAVED;
                        // A join requested while the SDK was leaving is replayed with the saved
                        // room info.
                        if (m_LocalChannelState == LocalChannelState.Joining)
                        {
                            JoinChannel(m_SelfRoomInfo.selfUserID, m_SelfRoomInfo.roomID, m_SelfRoomInfo.width,m_SelfRoomInfo.height);
                        }
                    }
                    break;
                case YouMeEvent.YOUME_EVENT_JOIN_FAILED:
                    {
                        m_YouMeUtility.LeaveChannel();
                        m_ChannelState = ChannelState.CHANNEL_STATE_LEAVED;
                        // The join is replayed only if it was requested while the SDK was not in
                        // the left state; a direct join has already set Joined and is not retried.
                        if (m_LocalChannelState == LocalChannelState.Joining)
                        {
                            JoinChannel(m_SelfRoomInfo.selfUserID, m_SelfRoomInfo.roomID, m_SelfRoomInfo.width, m_SelfRoomInfo.height);
                        }
                    }
                    break;
                case YouMeEvent.YOUME_EVENT_OTHERS_VIDEO_ON:
                    {
                        // For this event, the param field carries the user id.
                        string userId = param;
                        UserJoin(userId);
                    }
                    break;
            }


        }

        void UserJoin(string userId)
        {
            // Marks the user as present, whether or not it was known, and then creates a new
            // texture and callback for the user on every such event.
            if (m_userIds.ContainsKey(userId))
            {
                m_userIds[userId] = 1;
            }
            else
            {
                m_userIds.Add(userId, 1);
            }
            //来的时候就可以绑定
            UpdateVideoRender(userId);
        }

        void UpdateVideoRender(string userId)
        {

            // The callback captures userId and forwards each updated texture to the internal
            // module.
            int renderID = YouMeTexture.GetInstance().CreateTexture(userId);
            //当渲染的texture有刷新的时候会回调这里  
            YouMeTexture.GetInstance().SetVideoRenderUpdateCallback(renderID, (videoTexture) =>
            {
                m_YouMeUtility.UpdateVideoRender(userId, videoTexture);
            });
        }

        void ReceiveMemberChange(string userId, bool isJoin)
        {
            //离开的人
            if (isJoin == false)
            {
                // A leaving user's render is deleted before the internal module is told; joins
                // only notify, since textures come from OTHERS_VIDEO_ON.
                YouMeTexture.GetInstance().DeleteRender(userId);
            }
            m_YouMeUtility.ReceiveMemberChange(userId, isJoin);
        }

        public void UnBindVideoRender(string userId)
        {
        }


        public void LeaveChannelAll()
        {
            // The SDK is left only while joining or joined; the local state returns to Level in
            // every case, which cancels any pending replayed join.
            if (YouMe.ChannelState.CHANNEL_STATE_JOINING == m_ChannelState || YouMe.ChannelState.CHANNEL_STATE_JOINED == m_ChannelState)
            {
                YouMeVoiceAPI.GetInstance().LeaveChannelAll();
                // A join confirmation still on its way is then ignored.
                m_ChannelState = ChannelState.CHANNEL_STATE_LEAVING_ALL;
                YouMeVoiceAPI.GetInstance().StopCapture();
                YouMeTexture.GetInstance().PauseVideoRender(m_SelfRoomInfo.selfUserID);
                YouMeTexture.GetInstance().DeleteAllTexture();
            }
            m_LocalChannelState = LocalChannelState.Level;
        }

        public void ResetCapture()
        {
        }
        /// <summary>
        /// Local intent states used by JoinChannel, LeaveChannelAll and the event handlers.
        /// </summary>
        private enum LocalChannelState
        {
            Level,
            Joining,
            Joined,
        }

        /// <summary>
        /// Join arguments saved by JoinChannel for replay.
        /// </summary>
        private class RoomInfo
        {
            public string selfUserID;
            public string roomID;
            public int width;
            public int height;
        }

    }

}
