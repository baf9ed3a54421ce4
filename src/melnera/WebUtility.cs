/*
 * Wraps percent-encoding from System.Uri and builds form bodies for web requests.
 * GetAccountLoginForm gathers device, platform and build details, then adds them with the
 * credentials to a WWWForm, escaping each value first.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.Networking;

namespace melnera
{
    public static class WebUtility
    {
        /// <summary>
        /// 序列化字符串。
        /// </summary>
        /// <param name="stringToEscape">要序列化的字符串。</param>
        /// <returns>序列化后的字符串。</returns>
        public static string EscapeString(string stringToEscape)
        {
            // Uri.EscapeDataString percent-encodes every character outside the unreserved set, so
            // a space becomes %20. A null argument throws ArgumentNullException.
            return System.Uri.EscapeDataString(stringToEscape);
        }

        /// <summary>
        /// 反序列化字符串。
        /// </summary>
        /// <param name="stringToUnescape">要反序列化的字符串。</param>
        /// <returns>反序列化后的字符串。</returns>
        public static string UnescapeString(string stringToUnescape)
        {
            return System.Uri.UnescapeDataString(stringToUnescape);
        }

        /// <summary>
        /// 获得账户登录表单。
        /// </summary>
        /// <param name="username">登录用户名。</param>
        /// <param name="password">登录密码。</param>
        /// <returns>账户登录表单。</returns>
        public static WWWForm GetAccountLoginForm(string username, string password)
        {
            string idfa = SystemInfo.deviceUniqueIdentifier;
            string desc = SystemInfo.deviceModel;
            string os = SystemInfo.operatingSystem;
            string ver = GameEntry.BuiltinData.BuildInfo.GameVersion;
            string pf = Application.platform.ToString();
            // Screen.dpi is a float, so rl is its culture-dependent text form.
            string rl = Screen.dpi.ToString();
         
            WWWForm loginForm = new WWWForm();
          
            // Each value passes through EscapeString before AddField, so a null username or
            // password throws here instead of producing a form. imei and mac are always sent as
            // empty fields.
            loginForm.AddField("ver", WebUtility.EscapeString(ver));
            loginForm.AddField("imei", "");
            loginForm.AddField("uid", WebUtility.EscapeString(username));
            loginForm.AddField("pwd", WebUtility.EscapeString(password));
            loginForm.AddField("mac", "");
            loginForm.AddField("pf", WebUtility.EscapeString(pf));
            loginForm.AddField("os", WebUtility.EscapeString(os));
            loginForm.AddField("rl", WebUtility.EscapeString(rl));
            loginForm.AddField("idfa", WebUtility.EscapeString(idfa));
            loginForm.AddField("desc", WebUtility.EscapeString(desc));

            return loginForm;
        }

       
        public static WWWForm GetNoticeForm()
        {
            // Returns a new empty form on each call.
            return new WWWForm();
        }    
    }
}
