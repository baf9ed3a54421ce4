/*
 * Builds URI strings for a phone number, a web address, a routine parameter and an app ID, and
 * hands each one to Application.OpenURL so the platform opens the matching handler. Start and
 * Destroy do nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace UtilityModule
{
    internal class AppUtility : UtilityModule, IAppUtility
    {
        internal override void Start()
        {
        }

        public override void Destroy()
        {
        }

        /// <summary>
        /// 跳转电话
        /// </summary>
        /// <param name="phoneNumber">电话号码</param>
        public void CallPhone(string phoneNumber)
        {
            Application.OpenURL("tel://" + phoneNumber);
        }

        /// <summary>
        /// 打开网络URL
        /// </summary>
        /// <param name="webURL">URL地址</param>
        public void OpenWebURL(string webURL)
        {
            // UnEscapeURL first decodes percent-escapes, so an address containing %20 is opened
            // with a plain space.
            Application.OpenURL(UnityWebRequest.UnEscapeURL(webURL));
        }

        /// <summary>
        /// 打开小程序
        /// </summary>
        /// <param name="routine"></param>
        public void OpenWeiXinRoutine(string routine)
        {
            Application.OpenURL(string.Format("{0}{1}", "weixin://dl/business/?ticket=", routine));
        }

        /// <summary>
        /// 跳转应用商店
        /// </summary>
        /// <param name="appID">应用ID</param>
        public void OpenAppStore(string appID)
        {
            Application.OpenURL("market://details?id=" + appID);
        }
    }
}
