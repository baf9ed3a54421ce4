/*
 * Holds build settings as plain get/set properties: the game version, an internal integer version,
 * base addresses for the version check and for web requests, per-platform app ids, contact and
 * agreement strings, and an optional voice-evaluation address.
 */
using UnityEngine;

namespace melnera
{
    /// <summary>
    /// CheckVersionUrl is joined directly in front of a platform path such as
    /// "Android/version.txt", so any separator between the two has to be part of the stored value.
    /// </summary>
    public class BuildInfo
    {
        /// <summary>
        /// 游戏版本
        /// </summary>
        public string GameVersion { get; set; }
     
        /// <summary>
        /// 内部应用版本号
        /// </summary>
        public int InternalApplicationVersion { get; set; }
        
        /// <summary>
        /// 检查版本地址
        /// </summary>
        public string CheckVersionUrl { get; set; }
        
        /// <summary>
        /// 网络请求地址
        /// </summary>
        public string WebRequestUrl { get; set; }

        public string Android_AppId { get; set; }

        public string Ios_AppId { get; set; }
        
        public string OfficialPhone { get; set; }

        public string OfficialAdd { get; set; }
        
        public string WeiXinRoutine { get; set; }
        
        public string Agreement { get; set; }
        
        public string AgreePrivacy { get; set; }

        /// <summary>
        /// 语音评测地址，为空时使用WebUrlDefine中的地址
        /// </summary>
        public string VoiceRecognitionUrl { get; set; }
    }
}
