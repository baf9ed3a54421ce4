// Stand-in for GameFramework.Utility: Text.Format, Json over a helper, Random, Assembly type lookup.
using System;

namespace GameFramework
{
    public static class Utility
    {
        public static class Text
        {
            public static string Format(string format, params object[] args)
            {
                if (format == null)
                {
                    throw new GameFrameworkException("Format is invalid.");
                }

                return string.Format(format, args);
            }
        }

        public static class Json
        {
            public interface IJsonHelper
            {
                string ToJson(object obj);
                T ToObject<T>(string json);
                object ToObject(Type objectType, string json);
            }

            private static IJsonHelper s_JsonHelper;

            public static void SetJsonHelper(IJsonHelper jsonHelper)
            {
                s_JsonHelper = jsonHelper;
            }

            public static string ToJson(object obj)
            {
                return Helper.ToJson(obj);
            }

            public static T ToObject<T>(string json)
            {
                return Helper.ToObject<T>(json);
            }

            public static object ToObject(Type objectType, string json)
            {
                return Helper.ToObject(objectType, json);
            }

            private static IJsonHelper Helper
            {
                get
                {
                    if (s_JsonHelper == null)
                    {
                        throw new GameFrameworkException("JSON helper is invalid.");
                    }

                    return s_JsonHelper;
                }
            }
        }

        public static class Random
        {
            private static readonly System.Random s_Random = new System.Random((int)DateTime.UtcNow.Ticks);

            public static int GetRandom(int maxValue)
            {
                return s_Random.Next(maxValue);
            }
        }

        public static class Assembly
        {
            // Finds a type by full name in every loaded assembly.
            public static Type GetType(string typeName)
            {
                if (string.IsNullOrEmpty(typeName))
                {
                    return null;
                }

                // Every call searches anew, while UnityGameFramework's Utility.Assembly keeps
                // types it has found in a cache.
                Type type = Type.GetType(typeName);
                if (type != null)
                {
                    return type;
                }

                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(typeName);
                    if (type != null)
                    {
                        return type;
                    }
                }

                return null;
            }
        }
    }
}
