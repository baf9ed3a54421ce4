// Stand-in for UnityGameFramework.Runtime.ConfigComponent: "name<TAB>value" lines read through the ResourceComponent.
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class ConfigComponent : GameFrameworkComponent
    {
        private readonly Dictionary<string, string> m_Configs = new Dictionary<string, string>();

        // Loads on a later frame and fires LoadConfigSuccessEventArgs (or Failure) through the EventComponent.
        public void LoadConfig(string configName, string configAssetName, LoadType loadType, object userData)
        {
            EventComponent eventComponent = GameEntry.GetComponent<EventComponent>();
            ResourceComponent resourceComponent = GameEntry.GetComponent<ResourceComponent>();
            // The loadType argument is ignored and the asset is always read as a TextAsset's text,
            // unlike GameFramework, which uses the load type to choose how the config asset is
            // read.
            resourceComponent.LoadAsset(configAssetName, new LoadAssetCallbacks(
                (assetName, asset, duration, data) =>
                {
                    string errorMessage = Parse(((TextAsset)asset).text);
                    resourceComponent.UnloadAsset(asset);
                    if (errorMessage == null)
                    {
                        // These event args are built with new, whereas GameFramework's config
                        // event args are acquired from its reference pool through a static Create
                        // method.
                        eventComponent.Fire(this, new LoadConfigSuccessEventArgs(configName, configAssetName, duration, userData));
                    }
                    else
                    {
                        eventComponent.Fire(this, new LoadConfigFailureEventArgs(configName, configAssetName, errorMessage, userData));
                    }
                },
                (assetName, status, errorMessage, data) =>
                {
                    eventComponent.Fire(this, new LoadConfigFailureEventArgs(configName, configAssetName, Utility.Text.Format("{0}: {1}", status, errorMessage), userData));
                }));
        }

        public string GetString(string configName, string defaultValue = null)
        {
            string value;
            return m_Configs.TryGetValue(configName, out value) ? value : defaultValue;
        }

        private string Parse(string text)
        {
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                string[] columns = line.Split('\t');
                if (columns.Length < 2 || m_Configs.ContainsKey(columns[0]))
                {
                    return Utility.Text.Format("Config line '{0}' is invalid or repeated.", line);
                }

                m_Configs.Add(columns[0], columns[columns.Length - 1]);
            }

            return null;
        }
    }

    public sealed class LoadConfigSuccessEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(LoadConfigSuccessEventArgs).GetHashCode();

        public LoadConfigSuccessEventArgs(string configName, string configAssetName, float duration, object userData)
        {
            ConfigName = configName;
            ConfigAssetName = configAssetName;
            Duration = duration;
            UserData = userData;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public string ConfigName { get; private set; }
        public string ConfigAssetName { get; private set; }
        public float Duration { get; private set; }
        public object UserData { get; private set; }

        public override void Clear()
        {
            ConfigName = null;
            ConfigAssetName = null;
            Duration = 0f;
            UserData = null;
        }
    }

    public sealed class LoadConfigFailureEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(LoadConfigFailureEventArgs).GetHashCode();

        public LoadConfigFailureEventArgs(string configName, string configAssetName, string errorMessage, object userData)
        {
            ConfigName = configName;
            ConfigAssetName = configAssetName;
            ErrorMessage = errorMessage;
            UserData = userData;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public string ConfigName { get; private set; }
        public string ConfigAssetName { get; private set; }
        public string ErrorMessage { get; private set; }
        public object UserData { get; private set; }

        public override void Clear()
        {
            ConfigName = null;
            ConfigAssetName = null;
            ErrorMessage = null;
            UserData = null;
        }
    }
}
