// Stand-in for UnityEngine.PlayerPrefs: key/value settings kept in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (KeyValuePair<string, JToken> pair in JObject.Parse(File.ReadAllText(FilePath)))
                        {
                            switch (pair.Value.Type)
                            {
                                case JTokenType.Integer:
                                    s_Values[pair.Key] = pair.Value.Value<int>();
                                    break;
                                case JTokenType.Float:
                                    s_Values[pair.Key] = pair.Value.Value<float>();
                                    break;
                                default:
                                    s_Values[pair.Key] = pair.Value.Value<string>();
                                    break;
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Every set and delete writes the file at once. Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? string.Empty);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.DataPath);
            string temp = FilePath + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(Values, Formatting.Indented));
            File.Move(temp, FilePath, true);
        }
    }
}
