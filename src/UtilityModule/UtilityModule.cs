namespace UtilityModule
{
    /// <summary>
    /// Utility模块抽象基类
    /// </summary>
    internal abstract class UtilityModule : IDestroy
    {
        /// <summary>
        /// 启动
        /// </summary>
        internal abstract void Start();
        internal virtual void Update() { }

        /// <summary>
        /// 延后启动组件，在所有组建Start后执行
        /// </summary>
        internal virtual void LaterStart() { }

        /// <summary>
        /// 销毁
        /// </summary>
        public abstract void Destroy();
    }
}
