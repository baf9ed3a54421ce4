// Stand-in for UnityGameFramework.Runtime.Log: messages go to UnityEngine.Debug.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public static class Log
    {
        /// <summary>
        /// This always logs, unlike Game Framework, whose Log methods compile only under log
        /// symbols.
        /// </summary>
        public static void Info(string message)
        {
            Debug.Log(message);
        }

        public static void Warning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void Error(string message)
        {
            Debug.LogError(message);
        }
    }
}
