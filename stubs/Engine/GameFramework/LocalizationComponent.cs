// Stand-in for GameFramework.Localization and UnityGameFramework.Runtime's LocalizationComponent and localization helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using GameFramework;
using GameFramework.Event;
using GameFramework.Localization;
using GameFramework.Resource;
using UnityEngine;

namespace GameFramework.Localization
{
    /// <summary>
    /// Game Framework's Language enum has many more values than the eight listed here.
    /// </summary>
    public enum Language
    {
        Unspecified = 0,
        ChineseSimplified,
        ChineseTraditional,
        English,
        French,
        German,
        Japanese,
        Korean
    }
}

namespace UnityGameFramework.Runtime
{
    public abstract class LocalizationHelperBase : MonoBehaviour
    {
        internal LocalizationComponent m_Localization;

        public abstract bool ParseDictionary(string text, object userData);

        // False when the key is already there.
        protected bool AddRawString(string key, string value)
        {
            return m_Localization.AddRawString(key, value);
        }
    }

    // Default dictionary text: one "key<TAB>value" a line; blank lines and lines starting with '#' are skipped.
    public class DefaultLocalizationHelper : LocalizationHelperBase
    {
        public override bool ParseDictionary(string text, object userData)
        {
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                string[] columns = line.Split('\t');
                if (columns.Length < 2 || !AddRawString(columns[0], columns[columns.Length - 1]))
                {
                    return false;
                }
            }

            return true;
        }
    }

    public sealed class LocalizationComponent : GameFrameworkComponent
    {
        // Set by the host before the object is activated.
        public string LocalizationHelperTypeName = "UnityGameFramework.Runtime.DefaultLocalizationHelper";

        private readonly Dictionary<string, string> m_Dictionary = new Dictionary<string, string>();
        private LocalizationHelperBase m_Helper;

        public Language Language { get; set; }

        // The language of the machine's UI culture.
        public Language SystemLanguage
        {
            get
            {
                // Game Framework gets this from its localization helper, whose default maps
                // Unity's Application.systemLanguage, while this stub reads the UI culture name,
                // so zh-Hant, zh-TW, zh-HK and zh-MO give Traditional Chinese.
                string culture = CultureInfo.CurrentUICulture.Name;
                if (culture.StartsWith("zh"))
                {
                    return culture.Contains("Hant") || culture.EndsWith("TW") || culture.EndsWith("HK") || culture.EndsWith("MO") ? Language.ChineseTraditional : Language.ChineseSimplified;
                }

                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en":
                        return Language.English;
                    case "fr":
                        return Language.French;
                    case "de":
                        return Language.German;
                    case "ja":
                        return Language.Japanese;
                    case "ko":
                        return Language.Korean;
                    default:
                        return Language.Unspecified;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            m_Helper = CreateHelper<LocalizationHelperBase>(LocalizationHelperTypeName);
            m_Helper.m_Localization = this;
        }

        private void Start()
        {
            BaseComponent baseComponent = GameEntry.GetComponent<BaseComponent>();
            Language = baseComponent != null && baseComponent.EditorResourceMode && baseComponent.EditorLanguage != Language.Unspecified ? baseComponent.EditorLanguage : SystemLanguage;
        }

        // Adds the dictionary text's strings through the helper.
        public bool ParseData(string text)
        {
            return ParseData(text, null);
        }

        public bool ParseData(string text, object userData)
        {
            return m_Helper.ParseDictionary(text, userData);
        }

        // Reads the text asset through the ResourceComponent on a later frame, parses it with the helper and
        // fires LoadDictionarySuccessEventArgs (or Failure) through the EventComponent.
        public void LoadDictionary(string dictionaryName, string dictionaryAssetName, LoadType loadType, object userData)
        {
            EventComponent eventComponent = GameEntry.GetComponent<EventComponent>();
            ResourceComponent resourceComponent = GameEntry.GetComponent<ResourceComponent>();
            resourceComponent.LoadAsset(dictionaryAssetName, new LoadAssetCallbacks(
                (assetName, asset, duration, data) =>
                {
                    bool parsed = ParseData(((TextAsset)asset).text, userData);
                    resourceComponent.UnloadAsset(asset);
                    if (parsed)
                    {
                        eventComponent.Fire(this, new LoadDictionarySuccessEventArgs(dictionaryName, dictionaryAssetName, duration, userData));
                    }
                    else
                    {
                        eventComponent.Fire(this, new LoadDictionaryFailureEventArgs(dictionaryName, dictionaryAssetName, "Parse dictionary failure.", userData));
                    }
                },
                (assetName, status, errorMessage, data) =>
                {
                    eventComponent.Fire(this, new LoadDictionaryFailureEventArgs(dictionaryName, dictionaryAssetName, Utility.Text.Format("{0}: {1}", status, errorMessage), userData));
                }));
        }

        // "<NoKey>key" for a missing key; the raw string formatted with args otherwise.
        public string GetString(string key, params object[] args)
        {
            string value;
            if (key == null || !m_Dictionary.TryGetValue(key, out value))
            {
                return "<NoKey>" + key;
            }

            if (args == null || args.Length == 0)
            {
                return value;
            }

            try
            {
                return string.Format(value, args);
            }
            catch (FormatException exception)
            {
                return Utility.Text.Format("<Error>{0},{1},{2}", key, value, exception.Message);
            }
        }

        internal bool AddRawString(string key, string value)
        {
            if (m_Dictionary.ContainsKey(key))
            {
                return false;
            }

            m_Dictionary.Add(key, value);
            return true;
        }
    }

    /// <summary>
    /// Here these args are built with a constructor, whereas Game Framework takes event args from
    /// its reference pool through a static Create.
    /// </summary>
    public sealed class LoadDictionarySuccessEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(LoadDictionarySuccessEventArgs).GetHashCode();

        public LoadDictionarySuccessEventArgs(string dictionaryName, string dictionaryAssetName, float duration, object userData)
        {
            DictionaryName = dictionaryName;
            DictionaryAssetName = dictionaryAssetName;
            Duration = duration;
            UserData = userData;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public string DictionaryName { get; private set; }
        public string DictionaryAssetName { get; private set; }
        public float Duration { get; private set; }
        public object UserData { get; private set; }

        public override void Clear()
        {
            DictionaryName = null;
            DictionaryAssetName = null;
            Duration = 0f;
            UserData = null;
        }
    }

    public sealed class LoadDictionaryFailureEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(LoadDictionaryFailureEventArgs).GetHashCode();

        public LoadDictionaryFailureEventArgs(string dictionaryName, string dictionaryAssetName, string errorMessage, object userData)
        {
            DictionaryName = dictionaryName;
            DictionaryAssetName = dictionaryAssetName;
            ErrorMessage = errorMessage;
            UserData = userData;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public string DictionaryName { get; private set; }
        public string DictionaryAssetName { get; private set; }
        public string ErrorMessage { get; private set; }
        public object UserData { get; private set; }

        public override void Clear()
        {
            DictionaryName = null;
            DictionaryAssetName = null;
            ErrorMessage = null;
            UserData = null;
        }
    }
}
