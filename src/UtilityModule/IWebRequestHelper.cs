/*
 * Services a web-request layer needs from the game: error display by code or text, re-login, token
 * storage, server-time registration and checking, and a loading indicator.
 */
using GameFramework;
using UnityEngine;

namespace UtilityModule
{
    public interface IWebRequestHelper
    {
        //请求错误处理展示使用
        void ShowMessage(int code);
        void ShowMessage(string message);
        void LoginAgain();

        //token处理
        void RemoveToken();
        void UpdateToken(string token);
        string GetToken();
        //time推送
        void RegisterServiceTime();
        void UnRegisterServiceTime();
        //校验时间
        void QuestServeTime();

        //loading
        void ShowLoading();
        /// <summary>
        /// Receives a response string together with an int state for the loading display.
        /// </summary>
        void SetLoadingState(string response, int state);
        void HideLoading();
    }
}
