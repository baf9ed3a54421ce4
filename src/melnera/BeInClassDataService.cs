using GameFramework;

namespace melnera
{

    /// <summary>
    /// DataServiceComponent creates this through Activator, so it needs a public parameterless
    /// constructor. Shutdown has nothing to release.
    /// </summary>
    public class BeInClassDataService : IDataService
    {
        /// <summary>
        /// 通过btn_beinclass点击返回的数据
        /// </summary>
        private CourseDetialType m_courseDetialType;

        /// <summary>
        /// 课堂评星记录
        /// </summary>
        private int m_courseStar;

        /// <summary>
        /// 关闭并清理数据服务。
        /// </summary>
        public void Shutdown()
        {
        }

        /// <summary>
        /// 获取或设置课程基础信息
        /// </summary>
        public CourseDetialType courseDetialType
        {
            get
            {
                return m_courseDetialType;
            }
            set
            {
                m_courseDetialType = value;
            }
        }

        /// <summary>
        /// 获取或设置课堂评星
        /// </summary>
        public int courseStar
        {
            // m_courseStar starts at 0, so a read before any set returns 0.
            get
            {
                return m_courseStar;
            }
            set
            {
                m_courseStar = value;
            }
        }

    }
}
