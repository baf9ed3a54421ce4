/*
 * Extension methods on SoundComponent. PlayMusic tracks one music serial id in static state and
 * stops the previous track before playing; StopMusic, PauseMusic and ResumeMusic act on that id.
 * PlayBgMusic and StopBgMusic take a separate route: they load the clip themselves and play it on
 * the first agent of the group whose name ends with Music. Mute and SetVolume change a group and
 * save the value under Setting.{group}Muted or Setting.{group}Volume. SetVolume also sets each
 * agent of the group. MusicFadeToVolume runs a coroutine that lerps the Music group volume.
 */
using GameFramework;
using GameFramework.DataTable;
using GameFramework.Resource;
using GameFramework.Sound;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityGameFramework.Runtime;
using Object = UnityEngine.Object;

namespace melnera
{
    /// <summary>
    /// 声音组件
    /// </summary>
    public static class SoundExtension
    {
        /// <summary>
        /// One second, used for the fade-in in PlayMusic, the fade-out in StopMusic, and both play
        /// and stop of background music.
        /// </summary>
        private const float FadeVolumeDuration = 1f;

        /// <summary>
        /// 当前播放的音乐ID
        /// </summary>
        private static int? s_MusicSerialId = null;

        /// <summary>
        /// The first agent of the Music group, cached on the first PlayBgMusic call. StopBgMusic
        /// does not clear it, so later calls reuse it.
        /// </summary>
        private static DefaultSoundAgentHelper m_SoundAgentHelper;

        /// <summary>
        /// Holds the loaded clip so that StopBgMusic can unload it.
        /// </summary>
        private static System.Object m_BgMusicAsset;

        #region 背景音乐

        /// <summary>
        /// 播放音乐。
        /// </summary>
        /// <param name="soundComponent"></param>
        /// <param name="musicId">音乐资源。</param>
        /// <param name="isLoop">是否循环播放</param>
        /// <param name="userData">自定义数据。</param>
        /// <returns>音乐的序列编号</returns>
        public static int? PlayMusic(this SoundComponent soundComponent, int musicId, bool isLoop = true, object userData = null)
        {
            // 统一管理，只播1首，所有要关闭其他播放中的
            if (s_MusicSerialId != null)
            {
                // The previous track is stopped with no fade argument, so only one tracked music
                // plays at a time.
                soundComponent.StopSound((int)s_MusicSerialId);
            }
            PlaySoundParams playSoundParams = new PlaySoundParams();
            // Music plays at high priority, full volume within its group, fully 2D, and fades in
            // over FadeVolumeDuration.
            playSoundParams.Priority = (int)ESoundPriority.High;
            playSoundParams.Loop = isLoop;
            playSoundParams.VolumeInSoundGroup = 1f;
            playSoundParams.FadeInSeconds = FadeVolumeDuration;
            playSoundParams.SpatialBlend = 0f;
            // The returned serial id replaces the tracked one and is also returned to the caller.
            s_MusicSerialId = soundComponent.PlaySound(AssetUtility.GetSoundAsset(musicId, "Music"), "Music", Constant.AssetPriority.MusicAsset, playSoundParams, null, userData);
            return s_MusicSerialId;
        }

        /// <summary>
        /// 停止当前播放的背景音乐
        /// </summary>
        /// <param name="soundComponent"></param>
        public static void StopMusic(this SoundComponent soundComponent)
        {
            if (s_MusicSerialId != null)
            {
                // Fades out, then clears the id so that Pause and Resume become no-ops until the
                // next PlayMusic.
                soundComponent.StopSound((int)s_MusicSerialId, FadeVolumeDuration);
                s_MusicSerialId = null;
            }
        }

        /// <summary>
        /// 暂停播放背景音乐
        /// </summary>
        /// <param name="soundComponent"></param>
        public static void PauseMusic(this SoundComponent soundComponent)
        {
            // Does nothing when no music is tracked.
            if (s_MusicSerialId == null)
            {
                return;
            }
            soundComponent.PauseSound((int)s_MusicSerialId);
        }

        /// <summary>
        /// 恢复播放背景音乐
        /// </summary>
        /// <param name="soundComponent"></param>
        public static void ResumeMusic(this SoundComponent soundComponent)
        {
            if (s_MusicSerialId == null)
            {
                return;
            }
            soundComponent.ResumeSound((int)s_MusicSerialId);
        }

        #endregion

        #region 音效

        public static int PlaySound(this SoundComponent soundComponent, int soundId, string soundFolder = "Sound", bool isLoop = false, Entity bindingEntity = null, object userData = null)
        {
            // A soundId of 0 means no sound: it returns 0 without playing.
            if (soundId == 0)
            {
                return 0;
            }
            PlaySoundParams playSoundParams = new PlaySoundParams();
            playSoundParams.Loop = isLoop;
            playSoundParams.VolumeInSoundGroup = 1f;
            playSoundParams.SpatialBlend = 0f;
            // UISound and CGSound get High priority. Every other folder, "Sound" included, gets
            // Last.
            if (soundFolder == "UISound" || soundFolder == "CGSound")
            {
                playSoundParams.Priority = (int)ESoundPriority.High;
            }
            else
            {
                playSoundParams.Priority = (int)ESoundPriority.Last;
            }
            // Only the folder "Sound" plays in the Sound group. Any other folder, for example
            // "CGSound", plays in the UISound group while its asset path still uses that folder.
            return soundComponent.PlaySound(AssetUtility.GetSoundAsset(soundId, soundFolder), soundFolder == "Sound" ? "Sound" : "UISound", Constant.AssetPriority.SoundAsset, playSoundParams);
        }
        #endregion

        /// <summary>
        /// 获取声音分组是否静音。
        /// </summary>
        /// <param name="soundComponent"></param>
        /// <param name="soundGroupName">声音组名称。</param>
        /// <returns>声音分组是否静音。</returns>
        public static bool IsMuted(this SoundComponent soundComponent, string soundGroupName)
        {
            // An empty name or an unknown group counts as muted.
            if (string.IsNullOrEmpty(soundGroupName))
            {
                return true;
            }

            ISoundGroup soundGroup = soundComponent.GetSoundGroup(soundGroupName);
            if (soundGroup == null)
            {
                return true;
            }

            return soundGroup.Mute;
        }

        /// <summary>
        /// 设置声音分组是否静音。
        /// </summary>
        /// <param name="soundComponent"></param>
        /// <param name="soundGroupName">声音组名称。</param>
        /// <param name="mute">声音分组是否静音。</param>
        public static void Mute(this SoundComponent soundComponent, string soundGroupName, bool mute)
        {
            if (string.IsNullOrEmpty(soundGroupName))
            {
                return;
            }

            ISoundGroup soundGroup = soundComponent.GetSoundGroup(soundGroupName);
            if (soundGroup == null)
            {
                return;
            }
            // For example, group "Music" writes Setting.MusicMuted, the key that InitSoundSettings
            // reads at launch.
            soundGroup.Mute = mute;
            GameEntry.Setting.SetBool(Utility.Text.Format("Setting.{0}Muted", soundGroupName), mute);
            GameEntry.Setting.Save();
        }

        /// <summary>
        /// 获取声音分组音量。
        /// </summary>
        /// <param name="soundComponent"></param>
        /// <param name="soundGroupName">声音组名称。</param>
        /// <returns>声音分组音量。</returns>
        public static float GetVolume(this SoundComponent soundComponent, string soundGroupName)
        {
            if (string.IsNullOrEmpty(soundGroupName))
            {
                // An empty name or an unknown group reads as volume 0.
                return 0;
            }

            ISoundGroup soundGroup = soundComponent.GetSoundGroup(soundGroupName);
            if (soundGroup == null)
            {
                return 0;
            }

            return soundGroup.Volume;
        }

        /// <summary>
        /// 设置声音分组音量。
        /// </summary>
        /// <param name="soundComponent"></param>
        /// <param name="soundGroupName">声音组名称。</param>
        /// <param name="volume">声音分组音量。</param>
        public static void SetVolume(this SoundComponent soundComponent, string soundGroupName, float volume)
        {
            if (string.IsNullOrEmpty(soundGroupName))
            {
                return;
            }

            ISoundGroup soundGroup = soundComponent.GetSoundGroup(soundGroupName);
            if (soundGroup == null)
            {
                return;
            }

            soundGroup.Volume = volume;
            // For example, "UISound" gives Setting.UISoundVolume.
            string configKey = Utility.Text.Format("Setting.{0}Volume", soundGroupName);
            GameEntry.Setting.SetFloat(configKey, volume);
            GameEntry.Setting.Save();

            // Pushes the new volume onto each agent helper under the group found by name suffix.
            DefaultSoundAgentHelper[] soundAgentHelpers = GetSoundAgentHelper(GameEntry.Sound, soundGroupName);
            foreach (DefaultSoundAgentHelper soundAgentHelper in soundAgentHelpers)
            {
                soundAgentHelper.Volume = volume;
            }
        }

        public static void MusicFadeToVolume(this SoundComponent soundComponent, float volume, float duration)
        {
            // This is an exact float comparison. When the Music volume already equals the target,
            // it returns and leaves any running fade alone.
            if (soundComponent.GetSoundGroup("Music").Volume == volume)
            {
                return;
            }
            // Stops every coroutine on the Sound component, an earlier fade included, before
            // starting the new fade.
            GameEntry.Sound.StopAllCoroutines();
            GameEntry.Sound.StartCoroutine(FadeToVolume(soundComponent, volume, duration));
        }

        private static IEnumerator FadeToVolume(this SoundComponent soundComponent, float volume, float duration)
        {
            float time = 0f;

            ISoundGroup music = soundComponent.GetSoundGroup("Music");
            float originalVolume = music.Volume;
            // Time grows by deltaTime each frame and the lerp factor is time / duration. For
            // example, from 0.5 to 0 over 2 s, after 1 s the volume is 0.25. A duration of 0 or
            // less skips the loop.
            while (time < duration)
            {
                time += Time.deltaTime;

                music.Volume = Mathf.Lerp(originalVolume, volume, time / duration);

                yield return new WaitForEndOfFrame();
            }

            // Mathf.Lerp clamps the factor, and this last line sets the exact target.
            music.Volume = volume;
        }

        public static void PlayBgMusic(this SoundComponent soundComponent, int musicId)
        {
            // The first call caches agent [0] of the Music group.
            if (m_SoundAgentHelper == null)
            {
                m_SoundAgentHelper = GetSoundAgentHelper(GameEntry.Sound, "Music")[0];
            }

            m_SoundAgentHelper.Loop = true;
            // While the agent is playing nothing is loaded, so a new musicId is ignored until
            // playback stops.
            if (!m_SoundAgentHelper.IsPlaying)
            {
                string musicAssetName = AssetUtility.GetSoundAsset(musicId, "Music");

                // The load is asynchronous. Only the success callback stores the asset, sets it on
                // the agent and plays it with a fade.
                GameEntry.Resource.LoadAsset(musicAssetName, new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                {
                    m_BgMusicAsset = asset;
                    if (m_SoundAgentHelper != null)
                    {
                        m_SoundAgentHelper.SetSoundAsset(asset as AudioClip);
                        m_SoundAgentHelper.Play(FadeVolumeDuration);
                    }
                }));
            }
        }

        public static void StopBgMusic(this SoundComponent soundComponent)
        {
            // Unloads the held clip and clears the reference, then fades out the cached agent if
            // there is one.
            if (m_BgMusicAsset != null)
            {
                GameEntry.Resource.UnloadAsset(m_BgMusicAsset);
                m_BgMusicAsset = null;
            }

            if (m_SoundAgentHelper != null)
            {
                m_SoundAgentHelper.Stop(FadeVolumeDuration);
            }
        }

        /// <summary>
        /// 获取全部DefaultSoundAgentHelper 组件
        /// </summary>
        /// <param name="soundComponent">声音组组件。</param>
        /// <param name="soundType">声音分组的类型名称。</param>
        /// <returns></returns>
        public static DefaultSoundAgentHelper[] GetSoundAgentHelper(this SoundComponent soundComponent, string soundType)
        {
            DefaultSoundGroupHelper[] defaultSoundGroupHelpers = GameEntry.Sound.GetComponentsInChildren<DefaultSoundGroupHelper>();
            for (int i = 0; i < defaultSoundGroupHelpers.Length; i++)
            {
                // Matches by name suffix, and the first match in child order wins. When no group
                // matches, the method returns null.
                if (defaultSoundGroupHelpers[i].name.EndsWith(soundType))
                {
                    return defaultSoundGroupHelpers[i].GetComponentsInChildren<DefaultSoundAgentHelper>();
                }
            }
            return null;
        }
    }
}
