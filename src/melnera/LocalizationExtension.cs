/*
 * Adds a LoadDictionary overload that turns a dictionary name into its asset path and loads it as
 * text.
 */
using UnityGameFramework.Runtime;

namespace melnera
{
    public static class LocalizationExtension
    {
        /// <summary>
        /// 加载字典。
        /// </summary>
        /// <param name="localizationComponent">本地化组件。</param>
        /// <param name="dictionaryName">字典名称。</param>
        /// <param name="userData">用户自定义数据。</param>
        public static void LoadDictionary(this LocalizationComponent localizationComponent, string dictionaryName,
            object userData = null)
        {
            // A null or empty name returns without loading anything and without reporting it.
            if (string.IsNullOrEmpty(dictionaryName))
            {
                return;
            }

            localizationComponent.LoadDictionary(dictionaryName, AssetUtility.GetDictionaryAsset(dictionaryName),
                GameFramework.LoadType.Text, userData);
        }
    }
}
