using GameFramework;
using UnityEngine;

/// <summary>
/// 浏览器工具类
/// 使用各种用法先请参考插件文档 https://docs.uniwebview.com/tutorials/index.html 
/// 参考里面的用法
/// </summary>
namespace UtilityModule
{
    /// <summary>
    /// 浏览器工具模块接口
    /// </summary>
    public interface IUniWebViewUtility: IDestroy
    {
        /// 初始化WebView
        ///  webview要显示的大小，可以用RectTransform或者Rect
        void InitWebView(object display, UtilityModuleAction<int> UtilityModuleAction = null);
        /// <summary>
        /// 自定义webview的勇气，需要自己创建一个gameobj并添加UniWebView组件
        /// </summary>
        /// <param name="rect"></param>
        void InitWebView(Rect rect, UtilityModuleAction<int> UtilityModuleAction = null);
        /// <summary>
        /// 自定义webview的勇气，需要自己创建一个gameobj并添加UniWebView组件
        /// </summary>
        /// <param name="rect"></param>
        void InitWebView(GameObject webViewGo, Rect rect, UtilityModuleAction<int> UtilityModuleAction = null);
        /// <summary>
        /// 自定义webview的勇气，需要自己创建一个gameobj并添加UniWebView组件
        /// </summary>
        /// <param name="webViewGo"></param>
        /// <param name="rectT"></param>
        void InitWebView(GameObject webViewGo, RectTransform rectT, UtilityModuleAction<int> UtilityModuleAction = null);
        /// <summary>
        /// 加载网页
        /// </summary>
        /// <param name="url"></param>
        void LoadWebView(string url);

        //显示useWebView
        void ShowWebView();

        /// <summary>
        /// Takes the url in the same call, while ShowWebView() has no url parameter and LoadWebView
        /// sets the page separately. HideWebView is the counterpart for both show overloads.
        /// </summary>
        void ShowWebView(string url);

        //隐藏
        void HideWebView();

        //清除缓存
        void CleanCache();
    }
}
