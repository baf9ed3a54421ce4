/*
 * Contract for the web request service. Get, PostJson, PostForm and PostExternal each take a
 * responseId string and return an int, and the same responseId is the key passed to
 * RegisterWebRequest, RegisterWebDownLoad and RegisterWebExternal, which ties a send to its
 * callback. Each registration has an UnRegister counterpart taking that id. Beyond requests it
 * carries the current token, a date-time sync with its own subscribe and unsubscribe pair, network
 * reachability checks and a hook that links a responseId to a loading display.
 */
using System;
using UnityEngine;
using GameFramework;
namespace UtilityModule
{
    /// <summary>
    /// webr请求数据
    /// </summary>
    public interface IWebRequestUtility
    {
        //游戏中token更新使用
        void UpdateToken(string token);
        /// <summary>
        /// Read side of the token that UpdateToken writes.
        /// </summary>
        string Token { get; }
        //web请求
        int Get(string responseId, object data = null);
        /// <summary>
        /// Takes the body as a plain object rather than a prepared string.
        /// </summary>
        int PostJson(string responseId, object JsonObj);
        /// <summary>
        /// Sends a prepared Unity WWWForm instead of an object.
        /// </summary>
        int PostForm(string responseId, WWWForm wWWForm);


        //默认不带token
        int PostExternal(string responseId, WWWForm wWWForm, string[] heads = null);
        //web请求回应
        //注册 true 成功
        void RegisterWebRequest(string responseId, UtilityModuleAction<bool, ResponseInfo, string> UtilityModuleAction);
        //暂时没GET service下载io加载
        void RegisterWebDownLoad(string responseId, UtilityModuleAction<UnityGameFramework.Runtime.WebRequestSuccessEventArgs> UtilityModuleAction);
        //图片下载
        void DownLoadTexture(string responseId, UtilityModuleAction<Texture2D> UtilityModuleAction);
        /// <summary>
        /// Pairs with DownLoadTexture, taking the texture itself rather than a responseId.
        /// </summary>
        void UnLoadTexture(Texture2D texture2D);
        //3种回调解注册。
        void UnRegisterWebRequest(string responseId);
        /// <summary>
        /// Removes the one callback given for this responseId, whereas the single-argument overload
        /// takes only the id.
        /// </summary>
        void UnRegisterWebRequest(string responseId, UtilityModuleAction<bool, ResponseInfo, string> UtilityModuleAction);
        /// <summary>
        /// Keyed by responseId alone, matching RegisterWebDownLoad.
        /// </summary>
        void UnRegisterWebDownLoad(string responseId);
        //以上外网请求
        //底层已经继承为UnityEngine.Networking.UnityWebRequest
        //注册 true
        void RegisterWebExternal(string responseId, UtilityModuleAction<UnityGameFramework.Runtime.WebRequestSuccessEventArgs> UtilityModuleAction);
        /// <summary>
        /// Keyed by responseId alone, matching RegisterWebExternal.
        /// </summary>
        void UnRegisterWebExternal(string responseId);

        //时间同步回应
        void RegisterDateTime(UtilityModuleAction<System.DateTime> utilityModuleAction);
        /// <summary>
        /// Takes the same delegate type as RegisterDateTime, so removal is by callback rather than
        /// by id.
        /// </summary>
        void UnRegisterDateTime(UtilityModuleAction<System.DateTime> utilityModuleAction);
        DateTime GetDateTime();
        /// <summary>
        /// Takes a string key rather than message text.
        /// </summary>
        void Show4GNetTip(string key);

        //网络是否可用,一般在web请求前做检查
        bool IsWifiAreaNetwork { get; }
        /// <summary>
        /// Reachability check alongside IsWifiAreaNetwork, for use before a request.
        /// </summary>
        bool IsNotReachable { get; }

        //通过webrequest调用loading界面展示加载进度
        void SignLoading(string responseId, int signId);
    }
}
