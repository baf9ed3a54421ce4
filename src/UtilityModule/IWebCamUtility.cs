/*
 * Camera contract: InitWebCam sets size, frame rate and facing, StartWebCam and ChangeWebCam hand
 * back a WebCamTexture or a string through the callback, and StopWebCam ends capture.
 */
using GameFramework;
using UnityEngine;

//摄像头使用
namespace UtilityModule
{
    //选择图片上传 调用前要先申明权限choosePic
    public interface IWebCamUtility: IDestroy
    {
        //初始化相机参数
        void InitWebCam(int width, int height, int fps, bool isFrontFacing);

        //打开摄像头
        void StartWebCam(UtilityModuleAction<WebCamTexture, string> nativeAssetCall);

        //切换摄像头
        void ChangeWebCam(bool isFrontFacing, UtilityModuleAction<WebCamTexture, string> nativeAssetCall);

        //关闭相机
        void StopWebCam();

        /// <summary>
        /// Read-only state of the current camera, exposed alongside the methods above.
        /// </summary>
        int width { get; }
        int height { get; }
        WebCamTexture webCam { get; }
        bool camStarted { get; }

    }
}
