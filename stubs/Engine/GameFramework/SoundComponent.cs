// Stand-in for GameFramework.Sound and UnityGameFramework.Runtime's SoundComponent with its group and agent helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Resource;
using GameFramework.Sound;
using UnityEngine;

namespace GameFramework.Sound
{
    public interface ISoundGroup
    {
        string Name { get; }
        float Volume { get; set; }
        bool Mute { get; set; }
    }

    public sealed class PlaySoundParams
    {
        public int Priority { get; set; }
        public bool Loop { get; set; }
        public float VolumeInSoundGroup { get; set; } = 1f;
        public float FadeInSeconds { get; set; }
        public float SpatialBlend { get; set; }
    }

    public sealed class ResetSoundAgentEventArgs : GameFrameworkEventArgs
    {
        public override void Clear()
        {
        }
    }
}

namespace UnityGameFramework.Runtime
{
    public class DefaultSoundGroupHelper : MonoBehaviour
    {
    }

    // Plays one sound on its AudioSource; when a sound ends or is stopped it raises ResetSoundAgent and becomes free.
    public class DefaultSoundAgentHelper : MonoBehaviour
    {
        private AudioSource m_AudioSource;
        private bool m_Paused;
        private float m_VolumeWhenPause;
        internal SoundComponent.SoundGroup m_Group;
        internal int m_SerialId;
        internal int m_Priority;
        internal object m_LoadedAsset;

        public event EventHandler<ResetSoundAgentEventArgs> ResetSoundAgent;

        public bool IsPlaying
        {
            get { return m_AudioSource.isPlaying; }
        }

        public bool Loop
        {
            get { return m_AudioSource.loop; }
            set { m_AudioSource.loop = value; }
        }

        public float Volume
        {
            get { return m_AudioSource.volume; }
            set { m_AudioSource.volume = value; }
        }

        public bool Mute
        {
            get { return m_AudioSource.mute; }
            set { m_AudioSource.mute = value; }
        }

        internal bool IsFree
        {
            get { return m_AudioSource.clip == null; }
        }

        public bool SetSoundAsset(object soundAsset)
        {
            AudioClip clip = soundAsset as AudioClip;
            if (clip == null)
            {
                return false;
            }

            m_AudioSource.clip = clip;
            return true;
        }

        public void Play(float fadeInSeconds)
        {
            StopAllCoroutines();
            m_Paused = false;
            m_AudioSource.Play();
            if (fadeInSeconds > 0f)
            {
                float volume = m_AudioSource.volume;
                m_AudioSource.volume = 0f;
                StartCoroutine(FadeToVolume(volume, fadeInSeconds, null));
            }
        }

        public void Stop(float fadeOutSeconds)
        {
            StopAllCoroutines();
            m_Paused = false;
            if (fadeOutSeconds > 0f && m_AudioSource.isPlaying)
            {
                StartCoroutine(FadeToVolume(0f, fadeOutSeconds, m_AudioSource.Stop));
            }
            else
            {
                m_AudioSource.Stop();
            }
        }

        public void Pause(float fadeOutSeconds)
        {
            StopAllCoroutines();
            m_Paused = true;
            m_VolumeWhenPause = m_AudioSource.volume;
            if (fadeOutSeconds > 0f)
            {
                StartCoroutine(FadeToVolume(0f, fadeOutSeconds, m_AudioSource.Pause));
            }
            else
            {
                m_AudioSource.Pause();
            }
        }

        public void Resume(float fadeInSeconds)
        {
            StopAllCoroutines();
            m_Paused = false;
            m_AudioSource.UnPause();
            if (fadeInSeconds > 0f)
            {
                m_AudioSource.volume = 0f;
                StartCoroutine(FadeToVolume(m_VolumeWhenPause, fadeInSeconds, null));
            }
            else
            {
                m_AudioSource.volume = m_VolumeWhenPause;
            }
        }

        // Frees the agent: no clip, default volume, and the clip the SoundComponent loaded is released.
        internal void Reset()
        {
            StopAllCoroutines();
            m_Paused = false;
            m_AudioSource.Stop();
            m_AudioSource.clip = null;
            m_AudioSource.loop = false;
            m_SerialId = 0;
            m_Priority = 0;
            m_AudioSource.mute = m_Group.Mute;
            m_AudioSource.volume = m_Group.Volume;
            if (m_LoadedAsset != null)
            {
                GameEntry.GetComponent<ResourceComponent>().UnloadAsset(m_LoadedAsset);
                m_LoadedAsset = null;
            }
        }

        private void Awake()
        {
            m_AudioSource = gameObject.AddComponent<AudioSource>();
            m_AudioSource.playOnAwake = false;
        }

        private void Update()
        {
            if (!m_Paused && m_AudioSource.clip != null && !m_AudioSource.isPlaying)
            {
                if (ResetSoundAgent != null)
                {
                    ResetSoundAgent(this, new ResetSoundAgentEventArgs());
                }

                // A handler may already have started the next clip.
                if (!m_AudioSource.isPlaying)
                {
                    Reset();
                }
            }
        }

        private IEnumerator FadeToVolume(float volume, float duration, Action then)
        {
            float time = 0f;
            float originalVolume = m_AudioSource.volume;
            while (time < duration)
            {
                time += Time.deltaTime;
                m_AudioSource.volume = Mathf.Lerp(originalVolume, volume, time / duration);
                yield return null;
            }

            m_AudioSource.volume = volume;
            if (then != null)
            {
                then();
            }
        }
    }

    public sealed class SoundComponent : GameFrameworkComponent
    {
        internal sealed class SoundGroup : ISoundGroup
        {
            private float m_Volume = 1f;
            private bool m_Mute;

            public SoundGroup(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public readonly List<DefaultSoundAgentHelper> Agents = new List<DefaultSoundAgentHelper>();

            public float Volume
            {
                get { return m_Volume; }
                set
                {
                    // Each agent's volume is set to the group volume itself, so a sound's
                    // VolumeInSoundGroup is lost; UnityGameFramework instead recomputes each
                    // agent's volume as the group volume times that sound's in-group volume.
                    m_Volume = value;
                    foreach (DefaultSoundAgentHelper agent in Agents)
                    {
                        agent.Volume = value;
                    }
                }
            }

            public bool Mute
            {
                get { return m_Mute; }
                set
                {
                    m_Mute = value;
                    foreach (DefaultSoundAgentHelper agent in Agents)
                    {
                        agent.Mute = value;
                    }
                }
            }
        }

        // Set by the host before the object is activated: the groups made at Awake, and agents per group.
        public string[] SoundGroupNames = new string[0];
        public int SoundAgentHelperCount = 2;

        private readonly Dictionary<string, SoundGroup> m_SoundGroups = new Dictionary<string, SoundGroup>();
        private readonly HashSet<int> m_SoundsBeingLoaded = new HashSet<int>();
        private readonly HashSet<int> m_SoundsToReleaseOnLoad = new HashSet<int>();
        private GameObject m_InstanceRoot;
        private int m_Serial;

        protected override void Awake()
        {
            base.Awake();
            m_InstanceRoot = new GameObject("Sound Instances");
            m_InstanceRoot.transform.SetParent(transform, false);
            foreach (string soundGroupName in SoundGroupNames)
            {
                AddSoundGroup(soundGroupName, SoundAgentHelperCount);
            }
        }

        // A "Sound Group - {name}" object holding agentHelperCount "Sound Agent Helper - {name} - {i}" children.
        public bool AddSoundGroup(string soundGroupName, int soundAgentHelperCount)
        {
            if (m_SoundGroups.ContainsKey(soundGroupName))
            {
                return false;
            }

            SoundGroup soundGroup = new SoundGroup(soundGroupName);
            GameObject groupObject = new GameObject(Utility.Text.Format("Sound Group - {0}", soundGroupName));
            groupObject.transform.SetParent(m_InstanceRoot.transform, false);
            groupObject.AddComponent<DefaultSoundGroupHelper>();
            for (int i = 0; i < soundAgentHelperCount; i++)
            {
                GameObject agentObject = new GameObject(Utility.Text.Format("Sound Agent Helper - {0} - {1}", soundGroupName, i));
                agentObject.transform.SetParent(groupObject.transform, false);
                DefaultSoundAgentHelper agent = agentObject.AddComponent<DefaultSoundAgentHelper>();
                agent.m_Group = soundGroup;
                soundGroup.Agents.Add(agent);
            }

            m_SoundGroups.Add(soundGroupName, soundGroup);
            return true;
        }

        public ISoundGroup GetSoundGroup(string soundGroupName)
        {
            SoundGroup soundGroup;
            return m_SoundGroups.TryGetValue(soundGroupName, out soundGroup) ? soundGroup : null;
        }

        public int PlaySound(string soundAssetName, string soundGroupName, int priority, PlaySoundParams playSoundParams)
        {
            return PlaySound(soundAssetName, soundGroupName, priority, playSoundParams, null, null);
        }

        // Loads the clip through the ResourceComponent (priority is the load priority, unused here) and plays it
        // on a free agent of the group, or on the one with the lowest sound priority not above playSoundParams.Priority.
        public int PlaySound(string soundAssetName, string soundGroupName, int priority, PlaySoundParams playSoundParams, Entity bindingEntity, object userData)
        {
            // bindingEntity is ignored and PlaySoundParams.SpatialBlend is never applied in this
            // stub; in UnityGameFramework a bound sound follows the entity's position and the
            // AudioSource takes the spatial blend.
            int serialId = ++m_Serial;
            SoundGroup soundGroup;
            if (!m_SoundGroups.TryGetValue(soundGroupName, out soundGroup))
            {
                // A missing group only logs a warning and still hands back a new serial id,
                // whereas UnityGameFramework reports it as PlaySoundFailureEventArgs through the
                // EventComponent.
                Debug.LogWarning(Utility.Text.Format("Sound group '{0}' is not exist.", soundGroupName));
                return serialId;
            }

            PlaySoundParams parameters = playSoundParams ?? new PlaySoundParams();
            m_SoundsBeingLoaded.Add(serialId);
            ResourceComponent resourceComponent = GameEntry.GetComponent<ResourceComponent>();
            resourceComponent.LoadAsset(soundAssetName, new LoadAssetCallbacks(
                (assetName, asset, duration, data) =>
                {
                    m_SoundsBeingLoaded.Remove(serialId);
                    DefaultSoundAgentHelper agent = m_SoundsToReleaseOnLoad.Remove(serialId) ? null : SelectAgent(soundGroup, parameters.Priority);
                    if (agent == null || !(asset is AudioClip))
                    {
                        resourceComponent.UnloadAsset(asset);
                        return;
                    }

                    // Neither PlaySoundSuccessEventArgs here nor PlaySoundFailureEventArgs in the
                    // failure callback below is fired in this stub; UnityGameFramework raises both
                    // through the EventComponent.
                    agent.Reset();
                    agent.SetSoundAsset(asset);
                    agent.m_LoadedAsset = asset;
                    agent.m_SerialId = serialId;
                    agent.m_Priority = parameters.Priority;
                    agent.Loop = parameters.Loop;
                    agent.Volume = soundGroup.Volume * parameters.VolumeInSoundGroup;
                    agent.Play(parameters.FadeInSeconds);
                },
                (assetName, status, errorMessage, data) =>
                {
                    m_SoundsBeingLoaded.Remove(serialId);
                    m_SoundsToReleaseOnLoad.Remove(serialId);
                    Debug.LogWarning(Utility.Text.Format("Play sound '{0}' failure: {1}", assetName, errorMessage));
                }), userData);
            return serialId;
        }

        public bool StopSound(int serialId, float fadeOutSeconds = 0f)
        {
            if (m_SoundsBeingLoaded.Contains(serialId))
            {
                m_SoundsToReleaseOnLoad.Add(serialId);
                return true;
            }

            DefaultSoundAgentHelper agent = FindAgent(serialId);
            if (agent == null)
            {
                return false;
            }

            agent.Stop(fadeOutSeconds);
            return true;
        }

        public void StopAllLoadingSounds()
        {
            m_SoundsToReleaseOnLoad.UnionWith(m_SoundsBeingLoaded);
        }

        public void StopAllLoadedSounds(float fadeOutSeconds = 0f)
        {
            foreach (SoundGroup soundGroup in m_SoundGroups.Values)
            {
                foreach (DefaultSoundAgentHelper agent in soundGroup.Agents)
                {
                    if (agent.m_SerialId != 0)
                    {
                        agent.Stop(fadeOutSeconds);
                    }
                }
            }
        }

        public void PauseSound(int serialId, float fadeOutSeconds = 0f)
        {
            DefaultSoundAgentHelper agent = FindAgent(serialId);
            if (agent != null)
            {
                agent.Pause(fadeOutSeconds);
            }
        }

        public void ResumeSound(int serialId, float fadeInSeconds = 0f)
        {
            DefaultSoundAgentHelper agent = FindAgent(serialId);
            if (agent != null)
            {
                agent.Resume(fadeInSeconds);
            }
        }

        private DefaultSoundAgentHelper FindAgent(int serialId)
        {
            if (serialId <= 0)
            {
                return null;
            }

            foreach (SoundGroup soundGroup in m_SoundGroups.Values)
            {
                foreach (DefaultSoundAgentHelper agent in soundGroup.Agents)
                {
                    if (agent.m_SerialId == serialId)
                    {
                        return agent;
                    }
                }
            }

            return null;
        }

        private static DefaultSoundAgentHelper SelectAgent(SoundGroup soundGroup, int priority)
        {
            DefaultSoundAgentHelper candidate = null;
            foreach (DefaultSoundAgentHelper agent in soundGroup.Agents)
            {
                if (agent.IsFree)
                {
                    return agent;
                }

                if (agent.m_Priority <= priority && (candidate == null || agent.m_Priority < candidate.m_Priority))
                {
                    candidate = agent;
                }
            }

            return candidate;
        }
    }
}
