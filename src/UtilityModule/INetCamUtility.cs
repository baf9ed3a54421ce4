namespace UtilityModule
{
    //网络摄像头，与摄像头模块同样的用法
    public interface INetCamUtility : IWebCamUtility
    {
    }

    //视频清晰度
    public enum VideoQuality
    {
        Low,
        Medium,
        High
    }
}
