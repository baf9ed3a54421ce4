namespace UtilityModule
{
    //网络摄像头，与摄像头模块同样的用法
    public interface INetCamUtility : IWebCamUtility
    {
    }

    //视频清晰度, as the JPEG quality of each frame sent
    public enum VideoQuality
    {
        Low = 30,
        Medium = 60,
        High = 100
    }
}
