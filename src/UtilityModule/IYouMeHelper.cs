/*
 * Helper contract for a voice and video channel: join a room with a user id and render size,
 * pause, resume or unbind a user's video render, mute microphone or speaker, choose whose voice to
 * hear, set volume, reset capture, route output and leave every channel.
 */
using GameFramework;
using UnityEngine;
namespace UtilityModule
{
    //语音辅助接口
    public interface IYouMeHelper
    {
        //离开频道时调用
        void LeaveChannelAll();
        //必用
        void JoinChannel(string selfUserID, string roomID, int width, int height);

        //必用 暂停视频定向
        void PauseVideoRender(string userId, bool self = false);
        //必用 继续视频定向
        void ResumeVideoRender(string userId, bool self = false);

        /// <summary>
        /// Unlike pause and resume, takes no self flag.
        /// </summary>
        void UnBindVideoRender(string userId);

        //必用 关扬声器
        void SetSpeakerMute(bool bMute);

        //必用 闭麦
        void SetMicrophoneMute(bool bMute);

        //必用 指定收听
        void SetListenOtherVoice(string userID, bool isOn);

        /// <summary>
        /// Volume is unsigned, so a negative value cannot be passed.
        /// </summary>
        void SetVolume(uint uiVolume);

        /// <summary>
        /// Takes no arguments, unlike the other audio setters here.
        /// </summary>
        void ResetCapture();
        //必用 听筒开关
        void SetOutputToSpeaker(bool bOutputToSpeaker);
    }
}
