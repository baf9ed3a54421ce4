namespace melnera
{
    /// <summary>
    /// 资源路径。Asset names are relative to the project root and start with "Assets/GameMain/".
    /// </summary>
    public static class AssetUtility
    {
        private const string Root = "Assets/GameMain/";

        public static string GetConfigAsset(string assetName)
        {
            return Root + "Configs/" + assetName + ".txt";
        }

        /// <summary>
        /// The dictionary of the current language, e.g. "Localization/English/Dictionaries/Default.xml".
        /// </summary>
        public static string GetDictionaryAsset(string assetName)
        {
            return Root + "Localization/" + GameEntry.Localization.Language.ToString() + "/Dictionaries/" + assetName + ".xml";
        }

        /// <summary>
        /// 数据表：制表符分隔的文本，例如 "DataTables/UIView.txt"。
        /// </summary>
        public static string GetDataTableAsset(string assetName)
        {
            return Root + "DataTables/" + assetName + ".txt";
        }

        /// <summary>
        /// folder is "Music", "Sound", "UISound" or "CGSound", e.g. "Sounds/Music/3.wav".
        /// </summary>
        public static string GetSoundAsset(int assetId, string folder)
        {
            return Root + "Sounds/" + folder + "/" + assetId.ToString() + ".wav";
        }

        public static string GetSceneAsset(string assetName)
        {
            return Root + "Scenes/" + assetName + ".unity";
        }

        /// <summary>
        /// FairyGUI 包文件，例如 ("LoginPackage_fui", ".bytes") 得到 "UI/LoginPackage_fui.bytes"。
        /// </summary>
        public static string GetUIPackageAsset(string assetName, string extension)
        {
            return Root + "UI/" + assetName + extension;
        }

        /// <summary>
        /// The name carries its own extension, e.g. "FogCG.cginc".
        /// </summary>
        public static string GetShaderAsset(string assetName)
        {
            return Root + "Shaders/" + assetName;
        }

        public static string GetPPTMediaAsset()
        {
            return Root + "Prefabs/Media/PPTMedia.prefab";
        }

        public static string GetTeacherMediaAsset()
        {
            return Root + "Prefabs/Media/TeacherMedia.prefab";
        }

        public static string GetEffectAsset(string assetName, string folder)
        {
            return Root + "Effects/" + folder + "/" + assetName + ".prefab";
        }
    }
}
