/*
 * Serializable record that pairs a device name and a model name with a quality level. The three
 * fields can be set only through Unity serialization, because the class offers read-only getters
 * and no setters or constructor.
 */
using UnityEngine;

namespace melnera
{
    /// <summary>
    /// 设备型号数据。
    /// </summary>
    [System.Serializable]
    public class DeviceModel
    {
        [SerializeField] private string m_DeviceName = null;

        [SerializeField] private string m_ModelName = null;

        [SerializeField] private EQualityLevelType m_QualityLevel;

        /// <summary>
        /// 获取设备型号。
        /// </summary>
        public string DeviceName
        {
            get { return m_DeviceName; }
        }

        /// <summary>
        /// 获取型号名称。
        /// </summary>
        public string ModelName
        {
            get { return m_ModelName; }
        }

        /// <summary>
        /// 获取适用的画质档位。
        /// </summary>
        public EQualityLevelType QualityLevel
        {
            get { return m_QualityLevel; }
        }
    }
}
