/*
 * Connects game code to a voice and video channel helper. Channel, mute, volume, capture and video
 * pause calls are forwarded to the helper passed to SetYouMeHelper. Callbacks coming from the
 * helper side (UpdateVideoRender, ReceiveMemberChange with isJoin, SetApplicationPause) are routed
 * to listeners kept per user id or in a list. SetYouMeHelper has to be called before any
 * forwarding method, and Start before any bind or routing call, because the listener maps and list
 * are created there. Destroy leaves all channels and then drops the helper and every listener.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace UtilityModule
{
    /// <summary>
    /// 游密语音系统
    /// </summary>
    class YouMeUtility : UtilityModule, IYouMeUtility, IDestroy, IInternalYouMeUtility
    {
        private IYouMeHelper m_YouMeHelper;
        /// <summary>
        /// One frame callback per user id; binding the same id again replaces the earlier callback.
        /// </summary>
        private Dictionary<string, UtilityModuleAction<Texture2D>> m_videoTextureDic;
        /// <summary>
        /// One join/leave callback per user id, replaced on rebind.
        /// </summary>
        private Dictionary<string, UtilityModuleAction<bool>> m_MemberChangeDic;

        /// <summary>
        /// Every listener here receives each pause change, in binding order.
        /// </summary>
        private List<UtilityModuleAction<bool>> m_ApplicationPauseLst;
        internal override void Start()
        {
            m_videoTextureDic = new Dictionary<string, UtilityModuleAction<Texture2D>>();
            m_MemberChangeDic = new Dictionary<string, UtilityModuleAction<bool>>();
            m_ApplicationPauseLst = new List<UtilityModuleAction<bool>>();
        }
        // 释放
        public override void Destroy()
        {
            // Each step checks for null first, so Destroy does not throw when Start or
            // SetYouMeHelper never ran or when Destroy is called twice.
            if (m_YouMeHelper != null)
            {
                m_YouMeHelper.LeaveChannelAll();
                m_YouMeHelper = null;
            }
            if (m_videoTextureDic != null)
            {
                m_videoTextureDic.Clear();
                m_videoTextureDic = null;
            }
            if (m_MemberChangeDic != null)
            {
                m_MemberChangeDic.Clear();
                m_MemberChangeDic = null;
            }
            if (m_ApplicationPauseLst != null)
            {
                m_ApplicationPauseLst.Clear();
                m_ApplicationPauseLst = null;
            }
        }
        public void UpdateVideoRender(string userId, Texture2D texture2d)
        {
            // Frames for a user with no bound callback are dropped.
            if (m_videoTextureDic.ContainsKey(userId))
            {
                m_videoTextureDic[userId](texture2d);
            }
        }
        // 更改程序资源状态
        public void SetApplicationPause(bool pauseStatus)
        {
            for (int i = 0; i < m_ApplicationPauseLst.Count; i++)
            {
                m_ApplicationPauseLst[i](pauseStatus);
            }
        }
        // 成员改变更新
        public void ReceiveMemberChange(string userId, bool isJoin)
        {
            if (m_MemberChangeDic.ContainsKey(userId))
            {
                // isJoin is passed straight through; ids with no bound callback are ignored.
                m_MemberChangeDic[userId](isJoin);
            }
        }
        public void JoinChannel()
        {
        }
        public void InitChannel()
        {
        }
        public void LeaveChannel()
        {
        }
        // 收到离线消息
        public void OffLineReceive(string userId)
        {
        }
        public void SetYouMeHelper(IYouMeHelper youMeHelper)
        {
            m_YouMeHelper = youMeHelper;
        }

        // 进入游密频道
        public void JoinChannel(string selfUserID, string roomId, int width, int height)
        {
            m_YouMeHelper.JoinChannel(selfUserID, roomId, width, height);
        }
        // 绑定视频源
        public void BindVideoTexture(string userId, UtilityModuleAction<Texture2D> UtilityModuleAction)
        {
            m_videoTextureDic.ContainsKey(userId);
            // The indexer assignment adds the callback or overwrites the existing one for this id.
            m_videoTextureDic[userId] = UtilityModuleAction;
        }
        // 解绑UI端的视频源
        public void UnBindVideoTexture(string userId)
        {
            // An empty id returns before the helper is called; any other id is unbound in the
            // helper even when no local callback exists.
            if (string.IsNullOrEmpty(userId)) return;
            if (m_videoTextureDic.ContainsKey(userId))
            {
                m_videoTextureDic.Remove(userId);
            }
            m_YouMeHelper.UnBindVideoRender(userId);
        }
        // 收到离线消息回调
        public void ReceiveShutDown(string userId, UtilityModuleAction shutdownCallBack)
        {

        }
        // 绑定成员变化事件
        public void ReceiveMemberChange(string userId, UtilityModuleAction<bool> memberChange)
        {
            m_MemberChangeDic.ContainsKey(userId);
            m_MemberChangeDic[userId] = memberChange;
        }

        // 解绑离线消息回调
        public void UnReceiveShutDown(string userId)
        {

        }
        // 解绑成员变化事件
        public void UnReceiveMemberChange(string userId)
        {
            if (m_MemberChangeDic.ContainsKey(userId))
            {
                m_MemberChangeDic.Remove(userId);
            }
        }

        // 暂停视频
        public void PauseVideoRender(string userId, bool self = false)
        {
            m_YouMeHelper.PauseVideoRender(userId, self);
        }
        // 恢复视频
        public void ResumeVideoRender(string userId, bool self = false)
        {
            m_YouMeHelper.ResumeVideoRender(userId, self);
        }
        // 开启音频渲染
        public void SetListenOtherVoice(string userID, bool isOn)
        {
            m_YouMeHelper.SetListenOtherVoice(userID, isOn);
        }

        // 设置游密语音音量
        public void SetVolume(uint uiVolume)
        {
            m_YouMeHelper.SetVolume(uiVolume);
        }
        // 退出
        public void LeaveChannelAll()
        {
            m_YouMeHelper.LeaveChannelAll();
        }
        // 停止录音
        public void StopCapture()
        {

        }
        // 设置是否关闭自己的麦克
        public void SetMicrophoneMute(bool bMute)
        {
            m_YouMeHelper.SetMicrophoneMute(bMute);
        }
        // 设置是否静音
        public void SetSpeakerMute(bool bMute)
        {
            m_YouMeHelper.SetSpeakerMute(bMute);
        }
        // 绑定对资源状态的监听
        public void BindApplicationPause(UtilityModuleAction<bool> ApplicationPause)
        {
            // Removing and re-adding keeps one entry per delegate and moves it to the end, so a
            // rebound listener runs last.
            if (m_ApplicationPauseLst.Contains(ApplicationPause))
            {
                m_ApplicationPauseLst.Remove(ApplicationPause);
            }
            m_ApplicationPauseLst.Add(ApplicationPause);
        }
        // 解绑对资源的监听
        public void UnBindApplicationPause(UtilityModuleAction<bool> ApplicationPause)
        {
            if (m_ApplicationPauseLst.Contains(ApplicationPause))
            {
                m_ApplicationPauseLst.Remove(ApplicationPause);
            }
        }
        // 重置录音系统
        public void ResetCapture()
        {
            m_YouMeHelper.ResetCapture();
        }
        public void SetOutputToSpeaker(bool bOutputToSpeaker)
        {
            m_YouMeHelper.SetOutputToSpeaker(bOutputToSpeaker);
        }
    }
}
