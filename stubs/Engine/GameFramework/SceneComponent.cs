// Stand-in for UnityGameFramework.Runtime.SceneComponent: scene assets are files under EngineHost.ProjectPath, loaded and unloaded on a later frame.
using System.Collections.Generic;
using System.IO;
using GameFramework;
using GameFramework.Event;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class SceneComponent : GameFrameworkComponent
    {
        private sealed class SceneTask
        {
            public string SceneAssetName;
            public bool Load;
            public object UserData;
            public int Frame;
            public float StartTime;
        }

        private readonly List<string> m_LoadedSceneAssetNames = new List<string>();
        private readonly List<SceneTask> m_Tasks = new List<SceneTask>();

        public int CurrentSceneId { get; private set; }

        public void SetCurrentSceneId(int sceneId)
        {
            CurrentSceneId = sceneId;
        }

        public string[] GetLoadedSceneAssetNames()
        {
            return m_LoadedSceneAssetNames.ToArray();
        }

        public bool SceneIsLoading(string sceneAssetName)
        {
            return m_Tasks.Exists(t => t.Load && t.SceneAssetName == sceneAssetName);
        }

        public bool SceneIsUnloading(string sceneAssetName)
        {
            return m_Tasks.Exists(t => !t.Load && t.SceneAssetName == sceneAssetName);
        }

        // Fires LoadSceneUpdateEventArgs and LoadSceneSuccessEventArgs, or LoadSceneFailureEventArgs when the file is missing.
        public void LoadScene(string sceneAssetName, int priority, object userData)
        {
            if (m_LoadedSceneAssetNames.Contains(sceneAssetName) || SceneIsLoading(sceneAssetName) || SceneIsUnloading(sceneAssetName))
            {
                throw new GameFrameworkException(Utility.Text.Format("Scene asset '{0}' is already loaded, loading or unloading.", sceneAssetName));
            }

            // The priority argument is not used here, and the task completes on the first Update
            // of a later frame; in UnityGameFramework the priority is passed on to the
            // asynchronous resource load of the scene.
            m_Tasks.Add(new SceneTask { SceneAssetName = sceneAssetName, Load = true, UserData = userData, Frame = Time.frameCount, StartTime = Time.realtimeSinceStartup });
        }

        public void UnloadScene(string sceneAssetName)
        {
            if (!m_LoadedSceneAssetNames.Contains(sceneAssetName) || SceneIsUnloading(sceneAssetName))
            {
                throw new GameFrameworkException(Utility.Text.Format("Scene asset '{0}' is not loaded or is unloading.", sceneAssetName));
            }

            m_Tasks.Add(new SceneTask { SceneAssetName = sceneAssetName, Load = false, Frame = Time.frameCount });
        }

        private void Update()
        {
            EventComponent eventComponent = GameEntry.GetComponent<EventComponent>();
            foreach (SceneTask task in m_Tasks.FindAll(t => t.Frame < Time.frameCount))
            {
                m_Tasks.Remove(task);
                if (!task.Load)
                {
                    // An unload fires no event in this stub, while UnityGameFramework raises
                    // UnloadSceneSuccessEventArgs or UnloadSceneFailureEventArgs when the unload
                    // finishes.
                    m_LoadedSceneAssetNames.Remove(task.SceneAssetName);
                    continue;
                }

                if (!File.Exists(Path.Combine(EngineHost.ProjectPath, task.SceneAssetName)))
                {
                    eventComponent.Fire(this, new LoadSceneFailureEventArgs(task.SceneAssetName, Utility.Text.Format("Can not find scene asset '{0}'.", task.SceneAssetName), task.UserData));
                    continue;
                }

                m_LoadedSceneAssetNames.Add(task.SceneAssetName);
                // Progress is reported only once, as 1, right before success, unlike
                // UnityGameFramework, which fires update events as the scene load advances.
                eventComponent.Fire(this, new LoadSceneUpdateEventArgs(task.SceneAssetName, 1f, task.UserData));
                eventComponent.Fire(this, new LoadSceneSuccessEventArgs(task.SceneAssetName, Time.realtimeSinceStartup - task.StartTime, task.UserData));
            }
        }
    }

    public abstract class LoadSceneEventArgs : GameEventArgs
    {
        protected LoadSceneEventArgs(string sceneAssetName, object userData)
        {
            SceneAssetName = sceneAssetName;
            UserData = userData;
        }

        public string SceneAssetName { get; private set; }
        public object UserData { get; private set; }

        public override void Clear()
        {
            SceneAssetName = null;
            UserData = null;
        }
    }

    public sealed class LoadSceneSuccessEventArgs : LoadSceneEventArgs
    {
        public static readonly int EventId = typeof(LoadSceneSuccessEventArgs).GetHashCode();

        public LoadSceneSuccessEventArgs(string sceneAssetName, float duration, object userData) : base(sceneAssetName, userData)
        {
            Duration = duration;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public float Duration { get; private set; }
    }

    public sealed class LoadSceneFailureEventArgs : LoadSceneEventArgs
    {
        public static readonly int EventId = typeof(LoadSceneFailureEventArgs).GetHashCode();

        public LoadSceneFailureEventArgs(string sceneAssetName, string errorMessage, object userData) : base(sceneAssetName, userData)
        {
            ErrorMessage = errorMessage;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public string ErrorMessage { get; private set; }
    }

    public sealed class LoadSceneUpdateEventArgs : LoadSceneEventArgs
    {
        public static readonly int EventId = typeof(LoadSceneUpdateEventArgs).GetHashCode();

        public LoadSceneUpdateEventArgs(string sceneAssetName, float progress, object userData) : base(sceneAssetName, userData)
        {
            Progress = progress;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public float Progress { get; private set; }
    }

    // Scene files have no dependency assets here, so this event is never fired.
    public sealed class LoadSceneDependencyAssetEventArgs : LoadSceneEventArgs
    {
        public static readonly int EventId = typeof(LoadSceneDependencyAssetEventArgs).GetHashCode();

        private LoadSceneDependencyAssetEventArgs() : base(null, null)
        {
        }

        public override int Id
        {
            get { return EventId; }
        }

        public int LoadedCount { get; private set; }
        public int TotalCount { get; private set; }
    }
}
