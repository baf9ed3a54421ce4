namespace UtilityModule
{
    /// <summary>
    /// 可销毁的模块
    /// </summary>
    public interface IDestroy
    {
        void Destroy();
    }
}
