/*
 * Declares the device check module and the helper it leans on: speaker, microphone and webcam
 * checks each come as a start and stop pair, and recorded data or per-frame microphone values come
 * back through callbacks. The module can be torn down through IDestroy. The helper plays the
 * speaker tone and turns recorded clips into PCM bytes.
 */
using UnityEngine;

namespace UtilityModule
{
    //设备检测：扬声器、麦克风、摄像头
    public interface IDeviceProUtility : IDestroy
    {
        void StartSpeakerDetection();
        void StopSpeakerDetection();
        /// <summary>
        /// recordSecond -1 records for 999 seconds.
        /// </summary>
        bool StartMicrophoneDetection(int recordSecond = -1, bool autoPlay = false);
        void UpdateFrameMicOutData(UtilityModuleAction<float> UtilityModuleAction);
        void GetMicrophoneData(UtilityModuleAction<byte[]> UtilityModuleAction);
        void StopMicrophoneDetection();
        void StartWebCamDetection(int width, int height, int fps, bool isFrontFacing, UtilityModuleAction<WebCamTexture, string> nativeAssetCall);
        void StopWebCamDetection();
    }

    //设备检测助手
    public interface IDeviceProHelper
    {
        void InitAudioSource();
        void StartSpeakerDetection();
        void StopSpeakerDetection();
        byte[] ConvertAudioClipToPCM16(AudioClip audioClip);
        void FromAudioClip(AudioClip audioClip, UtilityModuleAction<byte[]> UtilityModuleAction);
    }
}
