using UnityEngine;
using Newtonsoft.Json;

namespace melnera
{
    /// <summary>
    /// The version check reads only LatestGameVersion, UpdateContent, GameUpdateUrl and
    /// VersionListLength. VersionListLength equal to 1 turns on the report menu. LatestGameVersion
    /// is parsed as a float; text that fails to parse counts as 0, so no update is offered.
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// 最新游戏版本
        /// </summary>
        public string LatestGameVersion { get; set; }

        /// <summary>
        /// 是否强制静默更新
        /// </summary>
        public bool ForceGameUpdate { get; set; }

        /// <summary>
        /// 热更新地址
        /// </summary>
        public string GameUpdateUrl { get; set; }

        /// <summary>
        /// 更新的内容
        /// </summary>
        public string UpdateContent { get; set; }

        /// <summary>
        /// 资源列表长度
        /// </summary>
        public int VersionListLength { get; set; }

        /// <summary>
        /// 资源列表哈希值
        /// </summary>
        public int VersionListHashCode { get; set; }

        /// <summary>
        /// 压缩包列表长度
        /// </summary>
        public int VersionListZipLength { get; set; }

        /// <summary>
        /// 压缩包列表哈希值
        /// </summary>
        public int VersionListZipHashCode { get; set; }

    }
}
