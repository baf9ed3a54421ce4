namespace UtilityModule
{
    /// <summary>
    /// Json序列化静态类
    /// </summary>
    public static class Json
    {

        /// <summary>
        /// Stays null until SetJsonHelper is called, and JsonHelper returns null until then.
        /// </summary>
        static IJsonHelper m_jsonHelper;

        /// <summary>
        /// Json工具静态实例
        /// </summary>
        public static IJsonHelper JsonHelper { get { return m_jsonHelper; } private set { } }



        /// <summary>
        /// 设置工具类Json序列化
        /// </summary>
        /// <param name="jsonHelper"></param>
        public static void SetJsonHelper(IJsonHelper jsonHelper)
        {
            m_jsonHelper = jsonHelper;
        }

    }
}
