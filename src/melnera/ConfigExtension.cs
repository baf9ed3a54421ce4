/*
 * Adds a LoadConfig extension to ConfigComponent that turns a config name into its asset path
 * through AssetUtility and loads it as text, passing userData along.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.Networking;
using UnityGameFramework.Runtime;

namespace melnera
{
    public static class ConfigExtension
    {
        /// <summary>
        /// 加载配置。
        /// </summary>
        /// <param name="configName">配置资源名称。</param>
        /// <param name="userData">用户自定义数据。</param>
        public static void LoadConfig(this ConfigComponent configComponent, string configName, object userData = null)
        {
            // A null or empty name returns without loading anything and without reporting an
            // error.
            if (string.IsNullOrEmpty(configName))
            {
                return;
            }

            configComponent.LoadConfig(configName, AssetUtility.GetConfigAsset(configName), LoadType.Text, userData);
        }
    }
}
