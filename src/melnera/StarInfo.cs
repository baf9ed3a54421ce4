using UnityEngine;

namespace melnera
{
    /// <summary>
    /// Fields have no defaults, so a missing value leaves 0 or null. A type of 0 matches none of
    /// the three kinds listed below.
    /// </summary>
    public class StarInfo
    {
        public int id;
        
        /// <summary>
        /// 学生ID
        /// </summary>
        public int stuId;

        /// <summary>
        /// 获得的星数
        /// </summary>
        public int stars;

        /// <summary>
        /// 星星类型 1:课前 2:课后 3:课堂评分
        /// </summary>
        public int type;
        
        /// <summary>
        /// 发放星星的原因
        /// </summary>
        public string content;
        
        /// <summary>
        /// 发放星星的时间
        /// </summary>
        public long createdTime;
    }
}
