/*
 * Gives the device check module its audio. InitAudioSource adds an AudioSource to this GameObject
 * and hands it to UtilityManager.devicePro; it must run before the speaker calls, which play
 * through that source. The speaker test plays a tone clip that is built on first use and then
 * kept. Recorded clips come out as little-endian 16-bit mono PCM, either returned or passed to a
 * callback.
 */
using UnityEngine;

namespace UtilityModuleRuntime
{
    /// <summary>
    /// 设备检测助手：提供AudioSource，播放扬声器测试音，把录音转换成16位单声道PCM。
    /// </summary>
    public class DeviceProHelper : MonoBehaviour, UtilityModule.IDeviceProHelper
    {
        /// <summary>
        /// The speaker test is an 8-second 1 kHz tone, as long as the check window waits.
        /// </summary>
        private const int SpeakerFrequency = 16000;
        private const int SpeakerSeconds = 8;

        private AudioSource m_AudioSource;
        private AudioClip m_SpeakerClip;

        public void InitAudioSource()
        {
            m_AudioSource = gameObject.AddComponent<AudioSource>();
            m_AudioSource.playOnAwake = false;
            // UtilityManager.devicePro must already exist here, since the source is handed to it
            // at once.
            UtilityModule.UtilityManager.devicePro.InitDevice(m_AudioSource);
        }

        public void StartSpeakerDetection()
        {
            if (m_SpeakerClip == null)
            {
                // 16000 samples a second for 8 seconds gives 128000 samples on one channel.
                float[] samples = new float[SpeakerFrequency * SpeakerSeconds];
                for (int i = 0; i < samples.Length; i++)
                {
                    // Half amplitude; at i = 4 the phase is 2π·1000·4/16000 = π/2, the first peak
                    // of 0.5.
                    samples[i] = 0.5f * Mathf.Sin(2 * Mathf.PI * 1000 * i / SpeakerFrequency);
                }
                m_SpeakerClip = AudioClip.Create("SpeakerTest", samples.Length, 1, SpeakerFrequency, false);
                m_SpeakerClip.SetData(samples, 0);
            }
            // Stopping first restarts the tone from its start when a test is already playing; mute
            // is cleared so a source muted elsewhere still sounds.
            m_AudioSource.Stop();
            m_AudioSource.loop = false;
            m_AudioSource.mute = false;
            m_AudioSource.clip = m_SpeakerClip;
            m_AudioSource.Play();
        }

        public void StopSpeakerDetection()
        {
            m_AudioSource.Stop();
        }

        public byte[] ConvertAudioClipToPCM16(AudioClip audioClip)
        {
            int channels = audioClip.channels;
            float[] samples = new float[audioClip.samples * channels];
            audioClip.GetData(samples, 0);
            // Two bytes per frame whatever the channel count, because the channels are averaged
            // into one.
            byte[] bytes = new byte[audioClip.samples * 2];
            for (int i = 0; i < audioClip.samples; i++)
            {
                float sum = 0;
                for (int c = 0; c < channels; c++)
                {
                    sum += samples[i * channels + c];
                }
                // Average, then clamp, then scale: a stereo frame of 0.6 and 0.2 gives 0.4, and
                // 0.4 × 32767 truncates to 13106.
                short value = (short)(Mathf.Clamp(sum / channels, -1f, 1f) * short.MaxValue);
                // Low byte first: 13106 is 0x3332, stored as 0x32 then 0x33.
                bytes[i * 2] = (byte)(value & 0xff);
                bytes[i * 2 + 1] = (byte)((value >> 8) & 0xff);
            }
            return bytes;
        }

        public void FromAudioClip(AudioClip audioClip, UtilityModule.UtilityModuleAction<byte[]> UtilityModuleAction)
        {
            UtilityModuleAction(ConvertAudioClipToPCM16(audioClip));
        }
    }
}
