/*
 * Declares the module-side faces of the utility modules: each one extends a public interface with
 * the calls that wire it up, such as handing it a helper, an AudioSource or the URL module.
 */
using System;
using UnityEngine;

namespace UtilityModule
{
    //模块内部接口，供ModuleComponent、UtilityManager和各助手调用
    public interface IInternalPhotoUtility : IPhotoUtility
    {
        /// <summary>
        /// The helper gives these modules a way to start coroutines.
        /// </summary>
        void SetHelper(IModuleHelper helper);
    }

    public interface IInternalWebCamUtility : IWebCamUtility
    {
        void SetHelper(IModuleHelper helper);
    }

    public interface IInternalUniWebViewUtility : IUniWebViewUtility
    {
    }

    public interface IInternalDeviceProUtility : IDeviceProUtility
    {
        void SetDeviceProHelper(IDeviceProHelper deviceProHelper);
        /// <summary>
        /// DeviceProHelper.InitAudioSource calls this with the AudioSource it adds to its own
        /// GameObject.
        /// </summary>
        void InitDevice(AudioSource audioSource);
    }

    public interface IInternalNetCamUtility : INetCamUtility
    {
        void SetHelper(IModuleHelper helper);
        void FixedUpdate();
    }

    public interface IInternalWebRequestUtility : IWebRequestUtility
    {
        /// <summary>
        /// Takes the URL module's internal face, which is what offers GetServiceTimeUrl for the
        /// server time requests.
        /// </summary>
        void InitWebRequest(IInternalWebUrlUtility webUrlUtility, IWebRequestHelper webRequestHelper);
        /// <summary>
        /// WebRequestHelper.OnServiceTime calls this with each parsed server time, and with the
        /// last known time plus one second when a request fails.
        /// </summary>
        void ReviseDateTime(DateTime dateTime);
        void QuestServeTime();
    }

    public interface IInternalWebUrlUtility : IWebUrlUtility
    {
        string GetWebUrl();
        void SetServiceTimeUrl(string serviceTimeUrl);
        string GetServiceTimeUrl();
    }

    public interface IInternalOrientationUtility : IOrientationUtility
    {
        void SetOrientationHelper(IOrientationHelper orientationHelper);
    }

    public interface IInternalYouMeUtility : IYouMeUtility
    {
        void SetYouMeHelper(IYouMeHelper youMeHelper);
        void InitChannel();
        void JoinChannel();
        void LeaveChannel();
        void UpdateVideoRender(string userId, Texture2D texture2d);
        void ReceiveMemberChange(string userId, bool isJoin);
    }
}
