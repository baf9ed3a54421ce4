// Stand-in for UnityGameFramework.Runtime.SettingComponent: settings kept in PlayerPrefs.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class SettingComponent : GameFrameworkComponent
    {
        public void Save()
        {
            PlayerPrefs.Save();
        }

        public void RemoveSetting(string settingName)
        {
            PlayerPrefs.DeleteKey(settingName);
        }

        public bool GetBool(string settingName, bool defaultValue = false)
        {
            return PlayerPrefs.GetInt(settingName, defaultValue ? 1 : 0) != 0;
        }

        public void SetBool(string settingName, bool value)
        {
            PlayerPrefs.SetInt(settingName, value ? 1 : 0);
        }

        public int GetInt(string settingName, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(settingName, defaultValue);
        }

        public float GetFloat(string settingName, float defaultValue = 0f)
        {
            return PlayerPrefs.GetFloat(settingName, defaultValue);
        }

        public void SetFloat(string settingName, float value)
        {
            PlayerPrefs.SetFloat(settingName, value);
        }

        public string GetString(string settingName, string defaultValue = "")
        {
            return PlayerPrefs.GetString(settingName, defaultValue);
        }

        public void SetString(string settingName, string value)
        {
            PlayerPrefs.SetString(settingName, value);
        }
    }
}
