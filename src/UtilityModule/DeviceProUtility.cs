/*
 * Runs microphone level checks on one shared AudioSource. StartMicrophoneDetection points the
 * source's clip at a looping microphone recording. While the check is on, Update reads the peak of
 * the newest 128 samples each frame and passes it to every listener added through
 * UpdateFrameMicOutData, until a frame budget built from seconds times frame rate runs out.
 * Speaker checks and clip-to-bytes conversion go to an IDeviceProHelper, and webcam control goes
 * to an IWebCamUtility. InitDevice must supply the AudioSource, and SetDeviceProHelper the helper,
 * before the detection methods use them.
 */
using System.Collections.Generic;
using GameFramework.Event;
using UnityEngine;

namespace UtilityModule
{
    internal class DeviceProUtility : UtilityModule, IDeviceProUtility, IDestroy, IInternalDeviceProUtility
    {
        /// <summary>
        /// Number of newest samples scanned for the peak each frame; also the length of
        /// m_volumeData.
        /// </summary>
        private readonly int VOLUME_DATA_LENGTH = 128;

        /// <summary>
        /// Frames per second used to turn second limits into frame counts; captured once in Start.
        /// </summary>
        private int m_curFrameRate;

        private bool m_speakerChecking = false; //扬声器检测

        /// <summary>
        /// Speaker check length in seconds; Update ends the check once the frame counter exceeds
        /// this times m_curFrameRate.
        /// </summary>
        private int m_speakerMaxSecond;

        private int m_speakerCheckCurFrame;

        private UtilityModuleAction m_speakerResultCall;

        //数据存储
        private AudioSource m_audioSource;

        private string m_deviceName;

        /// <summary>
        /// Sample rate in Hz passed to Microphone.Start; at 16000 Hz the 128-sample window covers 8
        /// ms.
        /// </summary>
        private readonly int frequency = 16000;

        private bool m_micCheckIng;

        /// <summary>
        /// When true, the recorded clip is played through m_audioSource once the microphone check
        /// runs out of frames.
        /// </summary>
        private bool m_autoPlay;

        /// <summary>
        /// Recording limit in seconds; with 60 fps and 5 s the check stops on frame 301, the first
        /// frame past 300.
        /// </summary>
        private int m_micCheckMaxSecond;

        private int m_micCheckCurFrame;

        private float[] m_volumeData;

        /// <summary>
        /// Listeners that receive the peak level every frame; emptied by ClearMicrophone.
        /// </summary>
        private List<UtilityModuleAction<float>> m_micPhoneOutCalls;

        private IDeviceProHelper m_deviceProHelper;

        private IWebCamUtility m_webCamUtility;

        /// <summary>
        /// 初始化
        /// </summary>
        internal override void Start()
        {
            m_micCheckIng = false;
            m_curFrameRate = Application.targetFrameRate;
            // Application.targetFrameRate is negative when no target is set, so 60 fps is assumed
            // for the frame budgets.
            if (m_curFrameRate < 0)
            {
                m_curFrameRate = 60;
            }
            m_micPhoneOutCalls = new List<UtilityModuleAction<float>>();
            m_volumeData = new float[VOLUME_DATA_LENGTH];
        }

        internal override void LaterStart()
        {
            base.LaterStart();
            // StartWebCamDetection and StopWebCamDetection call through this reference, so they
            // need LaterStart to have run.
            m_webCamUtility = UtilityManagerHelper.GetModule<IWebCamUtility>();
        }

        /// <summary>
        /// 每帧刷新
        /// </summary>
        internal override void Update()
        {
            if (m_speakerChecking)
            {
                // Counts frames; once past the limit, the optional result callback runs and
                // SpeakerEnd resets the speaker state.
                m_speakerCheckCurFrame = m_speakerCheckCurFrame + 1;
                if (m_speakerCheckCurFrame > m_speakerMaxSecond * m_curFrameRate)
                {
                    if (m_speakerResultCall != null)
                    {
                        m_speakerResultCall();
                    }
                    SpeakerEnd();
                }
            }
            if (m_micCheckIng)
            {
                // Each listener receives the same peak value for this frame.
                float level = GetMaxVolume();
                for (int i = 0; i < m_micPhoneOutCalls.Count; i++)
                {
                    m_micPhoneOutCalls[i](level);
                }
                m_micCheckCurFrame = m_micCheckCurFrame + 1;
                // Only the per-frame polling stops here; the microphone keeps recording until
                // StopMicrophoneDetection calls Microphone.End.
                if (m_micCheckCurFrame > m_micCheckMaxSecond * m_curFrameRate)
                {
                    m_micCheckIng = false;
                    if (m_autoPlay)
                    {
                        m_audioSource.Play();
                    }
                }
            }
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public override void Destroy()
        {
            // Both clears run before the source is dropped, because they stop the source only
            // while it is still set.
            ClearSpeaker();
            ClearMicrophone();
            m_audioSource = null;
        }

        /// <summary>
        /// 获取音频片段的最大值
        /// </summary>
        /// <returns></returns>
        private float GetMaxVolume()
        {
            float maxVolume = 0;
            System.Array.Clear(m_volumeData, 0, m_volumeData.Length);
            // GetPosition gives the write position in samples. For position 1000, startPos is 873,
            // and samples 873 to 1000 are read.
            int startPos = (Microphone.GetPosition(m_deviceName) - VOLUME_DATA_LENGTH + 1);
            // Before 127 samples exist, or right after the looping buffer wraps back to its start,
            // startPos is negative and the level is reported as 0.
            if (startPos < 0)
            {
                return 0;
            }
            m_audioSource.clip.GetData(m_volumeData, startPos);
            for (int i = 0; i < VOLUME_DATA_LENGTH; i++)
            {
                // Only positive sample values can raise the peak, which starts at 0, so an
                // all-negative or silent window yields 0.
                float wavePeak = m_volumeData[i];
                if (wavePeak > maxVolume)
                {
                    maxVolume = wavePeak;
                }
            }
            return maxVolume;
        }

        /// <summary>
        /// 清除修改设置
        /// </summary>
        private void ClearSpeaker()
        {
            m_speakerCheckCurFrame = 0;
            m_speakerChecking = false;
            m_speakerResultCall = null;
            if (m_audioSource != null)
            {
                m_audioSource.Stop();
            }
        }

        private void ClearMicrophone()
        {
            m_micCheckCurFrame = 0;
            m_micCheckIng = false;
            m_micPhoneOutCalls.Clear();
            // Unloads and detaches the recorded clip, so GetMicrophoneData afterwards returns an
            // empty array.
            if (m_audioSource != null && m_audioSource.clip != null)
            {
                m_audioSource.clip.UnloadAudioData();
                m_audioSource.clip = null;
            }
            if (m_audioSource != null)
            {
                m_audioSource.Stop();
            }
        }

        /// <summary>
        /// 设置业务助手
        /// </summary>
        /// <param name="deviceProHelper"></param>
        public void SetDeviceProHelper(IDeviceProHelper deviceProHelper)
        {
            m_deviceProHelper = deviceProHelper;
            // InitAudioSource runs at once on the new helper; a null argument throws here.
            m_deviceProHelper.InitAudioSource();
        }

        /// <summary>
        /// 开始喇叭检测
        /// </summary>
        public void StartSpeakerDetection()
        {
            m_deviceProHelper.StartSpeakerDetection();
        }

        /// <summary>
        /// 初始化设备
        /// </summary>
        /// <param name="audioSource"></param>
        public void InitDevice(AudioSource audioSource)
        {
            m_audioSource = audioSource;
        }

        /// <summary>
        /// 扬声器结束
        /// </summary>
        private void SpeakerEnd()
        {
            m_speakerChecking = false;
            m_speakerCheckCurFrame = 0;
            m_audioSource.Stop();
            ClearSpeaker();
        }

        /// <summary>
        /// 关闭喇叭检测
        /// </summary>
        public void StopSpeakerDetection()
        {
            m_deviceProHelper.StopSpeakerDetection();
            ClearSpeaker();
        }

        /// <summary>
        /// 开始麦克风检测
        /// </summary>
        /// <param name="autoPlay"></param>
        /// <param name="recordSecond">最大录制时长</param>
        public bool StartMicrophoneDetection(int recordSecond, bool autoPlay = false)
        {
            // Returns false, with no state changed, when no microphone is listed.
            if (Microphone.devices == null || Microphone.devices.Length == 0)
            {
                return false;
            }
            // Clearing also empties the listener list, so listeners must be added again after each
            // start.
            ClearMicrophone();
            m_micCheckIng = true;
            m_micCheckCurFrame = 0;
            // -1 becomes 999 seconds, used both as the polling limit and as the length of the
            // looping clip.
            if (recordSecond == -1)
            {
                recordSecond = 999;
            }
            m_micCheckMaxSecond = recordSecond;
            // Only the first listed microphone is used; its name is kept for GetPosition and End.
            m_deviceName = Microphone.devices[0];
            m_audioSource.Stop();
            m_audioSource.loop = false;
            m_audioSource.mute = false;
            m_audioSource.clip = Microphone.Start(m_deviceName, true, recordSecond, frequency);
            // Without autoPlay, spins up to about 1000 times waiting for a write position above 0,
            // then continues whether or not one appeared.
            if (!autoPlay)
            {
                int i = 0;
                while (Microphone.GetPosition(m_deviceName) <= 0)
                {
                    if (i > 1000)
                    {
                        break;
                    }
                    i = i + 1;
                }
            }
            m_autoPlay = autoPlay;
            return true;
        }

        /// <summary>
        /// 获得麦克风数据
        /// </summary>
        /// <param name="UtilityModuleAction"></param>
        public void UpdateFrameMicOutData(UtilityModuleAction<float> UtilityModuleAction)
        {
            m_micPhoneOutCalls.Add(UtilityModuleAction);
        }

        /// <summary>
        /// 获得麦克风数据
        /// </summary>
        /// <returns></returns>
        public byte[] GetMicrophoneData()
        {
            // Returns an empty array before any recording and after ClearMicrophone.
            if (m_audioSource == null || m_audioSource.clip == null)
            {
                return new byte[0];
            }
            return m_deviceProHelper.ConvertAudioClipToPCM16(m_audioSource.clip);
        }

        /// <summary>
        /// 获取麦克风数据
        /// </summary>
        /// <param name="UtilityModuleAction"></param>
        public void GetMicrophoneData(UtilityModuleAction<byte[]> UtilityModuleAction)
        {
            if (m_audioSource == null || m_audioSource.clip == null)
            {
                // The callback receives an empty array synchronously when there is no clip.
                UtilityModuleAction.Invoke(new byte[0]);
                return;
            }
            m_deviceProHelper.FromAudioClip(m_audioSource.clip, UtilityModuleAction);
        }

        /// <summary>
        /// 关闭麦克风检测
        /// </summary>
        public void StopMicrophoneDetection()
        {
            //先把所有的咪头释放
            for (int i = 0; i < m_micPhoneOutCalls.Count; i++)
            {
                // Every listener gets a final level of 0 before ClearMicrophone empties the list.
                m_micPhoneOutCalls[i](0);
            }

            ClearMicrophone();
            // Ends the device named by the last successful StartMicrophoneDetection.
            Microphone.End(m_deviceName);
        }

        public bool CheckMicPhonePermission()
        {
            return Application.HasUserAuthorization(UserAuthorization.Microphone);
        }

        public bool CheckWebCamPermission()
        {
            return Application.HasUserAuthorization(UserAuthorization.WebCam);
        }

        /// <summary>
        /// 开始网络摄像头检测
        /// </summary>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="fps">帧率</param>
        /// <param name="isFrontFacing">前后摄像头</param>
        /// <param name="nativeAssetCall">画面回调</param>
        public void StartWebCamDetection(int width, int height, int fps, bool isFrontFacing, UtilityModuleAction<WebCamTexture, string> nativeAssetCall)
        {
            // The camera must be configured before StartWebCam is given the frame callback.
            m_webCamUtility.InitWebCam(width, height, fps, isFrontFacing);
            m_webCamUtility.StartWebCam(nativeAssetCall);
        }

        /// <summary>
        /// 关闭摄像头检测
        /// </summary>
        public void StopWebCamDetection()
        {
            m_webCamUtility.StopWebCam();
        }
    }
}
