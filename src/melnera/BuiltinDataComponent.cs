/*
 * Reads three text assets from Resources by names set in the Inspector. Build info and the default
 * dictionary are read when their Init methods are called, and the device quality config is read on
 * first access. Build info goes through the framework's JSON utility and can replace the voice
 * recognition URL. The dictionary is handed to Localization. The device config falls back to an
 * empty DeviceModelConfig when its asset is missing, and then picks a quality level for this
 * device by its model name.
 */
using GameFramework;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace melnera
{
    /// <summary>
    /// 内置数据：构建信息、默认字典和机型画质配置，随包放在Resources中。
    /// </summary>
    public class BuiltinDataComponent : GameFrameworkComponent
    {
        [SerializeField] private string m_BuildInfoName = "BuildInfo";
        [SerializeField] private string m_DefaultDictionaryName = "DefaultDictionary";
        [SerializeField] private string m_DeviceModelConfigName = "DeviceModelConfig";

        /// <summary>
        /// Stays null until InitBuildInfo parses one, and also when the asset is missing or fails
        /// to parse, so readers of BuildInfo must allow for null.
        /// </summary>
        private BuildInfo m_BuildInfo = null;
        private DeviceModelConfig m_DeviceModelConfig = null;

        public BuildInfo BuildInfo
        {
            get { return m_BuildInfo; }
        }

        public DeviceModelConfig DeviceModelConfig
        {
            get
            {
                if (m_DeviceModelConfig == null)
                {
                    TextAsset textAsset = Resources.Load<TextAsset>(m_DeviceModelConfigName);
                    // A missing asset gives a fresh config with Good as its default and no
                    // entries, so every device gets Good. Unity's JsonUtility fills the serialized
                    // private fields from the text.
                    m_DeviceModelConfig = textAsset == null ? new DeviceModelConfig() : JsonUtility.FromJson<DeviceModelConfig>(textAsset.text);
                }
                return m_DeviceModelConfig;
            }
        }

        public void InitBuildInfo()
        {
            TextAsset textAsset = Resources.Load<TextAsset>(m_BuildInfoName);
            if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
            {
                Log.Info("Build info can not be found or empty.");
                return;
            }

            m_BuildInfo = Utility.Json.ToObject<BuildInfo>(textAsset.text);
            if (m_BuildInfo == null)
            {
                Log.Warning("Parse build info failure.");
                return;
            }
            // 语音评测地址随构建配置
            if (!string.IsNullOrEmpty(m_BuildInfo.VoiceRecognitionUrl))
            {
                // An empty or missing URL in the build info leaves WebUrlDefine.VoiceRecognition
                // as it was.
                WebUrlDefine.VoiceRecognition = m_BuildInfo.VoiceRecognitionUrl;
            }
        }

        public void InitDefaultDictionary()
        {
            TextAsset textAsset = Resources.Load<TextAsset>(m_DefaultDictionaryName);
            if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
            {
                Log.Info("Default dictionary can not be found or empty.");
                return;
            }

            // A failed parse is only logged, and startup carries on without the default
            // dictionary.
            if (!GameEntry.Localization.ParseData(textAsset.text))
            {
                Log.Warning("Parse default dictionary failure.");
            }
        }
    }

    /// <summary>
    /// 机型画质配置。
    /// </summary>
    [System.Serializable]
    public class DeviceModelConfig
    {
        /// <summary>
        /// Used when no entry matches this device's model.
        /// </summary>
        [SerializeField] private EQualityLevelType m_DefaultQualityLevel = EQualityLevelType.Good;

        [SerializeField] private DeviceModel[] m_DeviceModels = new DeviceModel[0];

        /// <summary>
        /// The entry whose device name is this device's model gives the level; any other device
        /// gets the default.
        /// </summary>
        public EQualityLevelType GetDefaultQualityLevel()
        {
            string deviceModel = SystemInfo.deviceModel;
            // The first match wins, so a device name listed twice uses its earlier entry; names
            // must equal SystemInfo.deviceModel exactly, case included.
            foreach (DeviceModel model in m_DeviceModels)
            {
                if (model.DeviceName == deviceModel)
                {
                    return model.QualityLevel;
                }
            }
            return m_DefaultQualityLevel;
        }
    }
}
