/*
 * Voice and video contract that shares most of its calls with IYouMeHelper: join, pause, resume,
 * leave, volume, listen, mute, capture reset and output routing. On top of these it adds per-user
 * subscriptions: BindVideoTexture delivers a Texture2D for a user's video, ReceiveMemberChange
 * reports a bool for a user's state, and BindApplicationPause passes the app pause flag. Each has
 * an Un- counterpart, keyed by userId or, for the pause flag, by the same delegate. Members marked
 * Obsolete raise compiler warnings wherever they are called.
 */
using GameFramework;
using System;
using UnityEngine;
using YouMe;
namespace UtilityModule
{
    public interface IYouMeUtility: IDestroy
    {
        /// <summary>
        /// Same parameters as the helper's JoinChannel: own user id, room id, then width and
        /// height.
        /// </summary>
        void JoinChannel(string selfUserID, string roomId, int width, int height);

        //必用 渲染视频外连下载
        void BindVideoTexture(string userId, UtilityModuleAction<Texture2D> UtilityModuleAction);

        /// <summary>
        /// Keyed by user id alone, pairing with BindVideoTexture.
        /// </summary>
        void UnBindVideoTexture(string userId);


        //暂停走画面渲染
        void PauseVideoRender(string userId, bool self = false);

        //继续走画面渲染
        void ResumeVideoRender(string userId, bool self = false);
        //离开频道
        void LeaveChannelAll();
        //不用 主播下线处理
        [Obsolete]
        void ReceiveShutDown(string userId, UtilityModuleAction shutdownCallBack);
        //主播改变消息，主播状态监听
        void ReceiveMemberChange(string userId, UtilityModuleAction<bool> memberChange);


        //主播不在了 视频处理
        [Obsolete]
        void UnReceiveShutDown(string userId);
        /// <summary>
        /// Keyed by user id alone, pairing with ReceiveMemberChange.
        /// </summary>
        void UnReceiveMemberChange(string userId);
        /// <summary>
        /// This Obsolete attribute applies to StopCapture below, since the comment in between does
        /// not separate them.
        /// </summary>
        [Obsolete]
        //关闭录音 主播离开教室时调用
        void StopCapture();
        //音量调节
        void SetVolume(uint uiVolume);
        //必用 指定收听
        void SetListenOtherVoice(string userID, bool isOn);
        //闭麦 必用
        void SetMicrophoneMute(bool bMute);
        //关扬声器 必用
        void SetSpeakerMute(bool bMute);
        //收听消息
        void BindApplicationPause(UtilityModuleAction<bool> ApplicationPause);

        //解听
        void UnBindApplicationPause(UtilityModuleAction<bool> ApplicationPause);

        /// <summary>
        /// Takes no arguments, matching ResetCapture on the helper contract.
        /// </summary>
        void ResetCapture();
        //必用 听筒开关
        void SetOutputToSpeaker(bool bOutputToSpeaker);



    }
}
