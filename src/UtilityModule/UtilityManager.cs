/*
 * Static entry point that resolves each utility interface to its single module instance and passes
 * lifecycle calls on to UtilityManagerHelper. Start must run first: it fills the static fields,
 * which registers every module it resolves, and only then starts them all. LaterStart follows it,
 * the owner calls Update each frame, and Destroy tears the modules down.
 */
using ProtobufNet;
using UnityEngine;

namespace UtilityModule
{
    /// <summary>
    /// Utility管理器
    /// </summary>
    public class UtilityManager
    {
        /// <summary>
        /// 拍照功能 模块
        /// </summary>
        public static IInternalPhotoUtility photo;
        /// <summary>
        /// web摄像头 模块
        /// </summary>
        public static IInternalWebCamUtility webCam;
        /// <summary>
        /// 通用web浏览器 模块
        /// </summary>
        public static IInternalUniWebViewUtility uniWebView;

        /// <summary>
        /// 设备专属功能 模块
        /// </summary>
        public static IInternalDeviceProUtility devicePro;
        /// <summary>
        /// 网络摄像头(基于protobuf)模块
        /// </summary>
        public static IInternalNetCamUtility netCam;
        /// <summary>
        /// 网络请求
        /// </summary>
        public static IInternalWebRequestUtility webRequest;

        /// <summary>
        /// 获取url请求参数
        /// </summary>
        public static IInternalWebUrlUtility webUrl;

        /// <summary>
        /// 横竖屏切换
        /// </summary>
        public static IInternalOrientationUtility orientation;
        public static IInternalYouMeUtility youMe;
        /// <summary>
        /// 应用跳转
        /// </summary>
        public static IAppUtility app;
        /// <summary>
        /// 启动Utility管理器
        /// </summary>
        public static void Start()
        {
            photo = UtilityManagerHelper.GetInternalModule<IInternalPhotoUtility>();
            webCam = UtilityManagerHelper.GetInternalModule<IInternalWebCamUtility>();
            devicePro = UtilityManagerHelper.GetInternalModule<IInternalDeviceProUtility>();
            netCam = UtilityManagerHelper.GetInternalModule<IInternalNetCamUtility>();
            webRequest = UtilityManagerHelper.GetInternalModule<IInternalWebRequestUtility>();
            webUrl = UtilityManagerHelper.GetInternalModule<IInternalWebUrlUtility>();
            orientation = UtilityManagerHelper.GetInternalModule<IInternalOrientationUtility>();
            youMe = UtilityManagerHelper.GetInternalModule<IInternalYouMeUtility>();
            // app goes through GetModule, which drops only the leading I, so IAppUtility resolves
            // to UtilityModule.AppUtility. The others drop IInternal, so IInternalPhotoUtility
            // resolves to PhotoUtility.
            app = UtilityManagerHelper.GetModule<IAppUtility>();
            // Resolving first means every module above is registered before any Start runs;
            // modules created after this call are not started by it.
            UtilityManagerHelper.Start();
        }
        public static void LaterStart()
        {
            UtilityManagerHelper.LaterStart();
        }
        public static void Destroy()
        {
            // Each module's Destroy runs before the registry is cleared, and later lookups create
            // new instances.
            UtilityManagerHelper.Destroy();
            photo = null;
            webCam = null;
            uniWebView = null;
            devicePro = null;
            netCam = null;
            webRequest = null;
        }
        public static void Update()
        {
            UtilityManagerHelper.Update();
        }


    }
}
