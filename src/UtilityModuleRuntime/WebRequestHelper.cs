/*
 * Fills the web request module's hooks with this app's UI and storage. Messages and the loading
 * view go through FairyGUI, and the token lives under one setting key that is saved at once.
 * Logging in again first switches the orientation, then in its callback clears the token, closes
 * the views and opens the login view. The helper also keeps the module's clock:
 * RegisterServiceTime binds the time URL's replies to OnServiceTime and starts a repeating timer
 * that asks that URL, and UnRegisterServiceTime stops the timer.
 */
using System;
using FairyGUI;
using melnera;
using UtilityModule;

namespace UtilityModuleRuntime
{
    /// <summary>
    /// 网络请求助手：提示、token存储、服务器时间同步和加载界面。
    /// </summary>
    public class WebRequestHelper : IWebRequestHelper
    {
        private const string TokenKey = "Token";

        /// <summary>
        /// Lets RegisterServiceTime and UnRegisterServiceTime each take effect only once until the
        /// other one runs.
        /// </summary>
        private bool m_ServiceTimeRegistered;

        public void ShowMessage(int code)
        {
            // The code is sent as a key, e.g. 404 becomes "WebRequestCode.404".
            GameEntry.FairyGUI.ShowMessage(string.Format("WebRequestCode.{0}", code));
        }

        public void ShowMessage(string message)
        {
            GameEntry.FairyGUI.ShowTextMessage(message);
        }

        public void LoginAgain()
        {
            GameEntry.orientation.SwitchOrientation(true, () =>
            {
                // Runs only after the orientation switch has finished, and sets an empty token on
                // the module.
                UtilityManager.webRequest.UpdateToken(string.Empty);
                GameEntry.FairyGUI.CloseAllViews();
                GameEntry.FairyGUI.OpenView(UIView.Login);
            });
        }

        public void RemoveToken()
        {
            GameEntry.Setting.RemoveSetting(TokenKey);
            // Saving right away makes the change outlast a restart.
            GameEntry.Setting.Save();
        }

        public void UpdateToken(string token)
        {
            GameEntry.Setting.SetString(TokenKey, token);
            GameEntry.Setting.Save();
        }

        public string GetToken()
        {
            return GameEntry.Setting.GetString(TokenKey);
        }

        /// <summary>
        /// The server time is asked for once a second; each reply revises the module's time, and
        /// a failed ask moves it on by the second that passed, so the clock still ticks offline.
        /// </summary>
        public void RegisterServiceTime()
        {
            if (m_ServiceTimeRegistered)
            {
                return;
            }
            m_ServiceTimeRegistered = true;
            UtilityManager.webRequest.RegisterWebRequest(UtilityManager.webUrl.GetServiceTimeUrl(), OnServiceTime);
            // Interval of 1 second with repeat 0, which FairyGUI's Timers treats as repeating
            // until removed.
            Timers.inst.Add(1f, 0, OnServiceTimeTimer);
        }

        public void UnRegisterServiceTime()
        {
            if (!m_ServiceTimeRegistered)
            {
                return;
            }
            m_ServiceTimeRegistered = false;
            Timers.inst.Remove(OnServiceTimeTimer);
        }

        public void QuestServeTime()
        {
            // No callback is given here; RegisterServiceTime has bound OnServiceTime to this same
            // URL.
            UtilityManager.webRequest.Get(UtilityManager.webUrl.GetServiceTimeUrl());
        }

        private void OnServiceTimeTimer(object param)
        {
            QuestServeTime();
        }

        private void OnServiceTime(bool success, ResponseInfo responseInfo, string responseId)
        {
            // A reply without data changes nothing. A failed one moves a known time on by one
            // second, e.g. 10:00:00 becomes 10:00:01. Until a first time is set the clock stays at
            // default(DateTime) and is not moved.
            if (!success || responseInfo.data == null)
            {
                DateTime last = UtilityManager.webRequest.GetDateTime();
                if (!success && last != default(DateTime))
                {
                    UtilityManager.webRequest.ReviseDateTime(last.AddSeconds(1));
                }
                return;
            }
            DateTime dateTime;
            // Data that does not parse as a date is dropped, and the clock stays as it was.
            if (DateTime.TryParse(responseInfo.data.ToString(), out dateTime))
            {
                UtilityManager.webRequest.ReviseDateTime(dateTime);
            }
        }

        public void ShowLoading()
        {
            GameEntry.FairyGUI.ShowLoading();
        }

        public void SetLoadingState(string response, int state)
        {
            LoadingViewController loadingView = GameEntry.FairyGUI.GetView<LoadingViewController>(UIView.Loading);
            // Both loading calls do nothing when no loading view is found.
            if (loadingView != null)
            {
                loadingView.SetTipState(response, state);
            }
        }

        public void HideLoading()
        {
            LoadingViewController loadingView = GameEntry.FairyGUI.GetView<LoadingViewController>(UIView.Loading);
            if (loadingView != null)
            {
                loadingView.HideView();
            }
        }
    }
}
