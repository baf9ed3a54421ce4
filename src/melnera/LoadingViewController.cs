/*
 * Drives a loading overlay through a tip state whose values are also the TipCtr page indices.
 * Showing the overlay starts a 40-second timer. If the timer fires, the tip switches to time-out
 * or network-unreachable for the URL last passed to SetTipState. The sure button reads that state
 * and URL. A repeat-login tip clears the token and returns to Login; any other tip returns to
 * course detail or the home page. Separately, a one-shot flag lets the next start-lesson response
 * push the student's stars into the class view or its data service.
 */
using GameFramework;
using System;
using System.Collections.Generic;
using UtilityModule;
using UnityEngine;
using FairyGUI;

namespace melnera
{
    /// <summary>
    /// 加载界面
    /// </summary>
    public partial class LoadingViewController : ViewControllerBase
    {
        /// <summary>
        /// SetTipState casts these to controller indices, so the order matters: None 0, Loading 1,
        /// TimeOut 2, NotReach 3, RepeatLogin 4.
        /// </summary>
        private enum TipState
        {
            None,
            Loading,
            TimeOut,
            NotReach,
            RepeatLogin,
        }


        /// <summary>
        /// 当前提示状态
        /// </summary>
        private Controller ui_TipCtr;

        /// <summary>
        /// 确定按钮
        /// </summary>
        private GButton ui_SureBtn;

        /// <summary>
        /// 当前提示状态
        /// </summary>
        TipState m_TipState;

        /// <summary>
        /// 当前Web请求
        /// </summary>
        private string m_CurWebDefineUrl;

        /// <summary>
        /// One-shot gate armed by SetCanReceiveLesson. The next StartLesson response consumes it,
        /// whatever the outcome.
        /// </summary>
        private bool m_canReceiveLesson;
        /// <summary>
        /// True only after ShowView outside RepeatLogin. OnUpdate hides the view behind a KDTSPopup
        /// only while this is set.
        /// </summary>
        private bool m_isShow; 

        public override void OnInit(object userData)
        {
            m_TipState = TipState.Loading;
            // A null parameter gives the Loading state. A non-string parameter throws
            // InvalidCastException.
            var message = (string)userData;
            if (!string.IsNullOrEmpty(message))
            {
                View.GetChild("n4").asTextField.text = message;
                m_TipState = TipState.None;
            }

            ui_TipCtr = View.GetController("TipCtr");
            ui_SureBtn = View.GetChild("SureBtn").asButton;
            // In the None state, SetTipState leaves TipCtr alone, so a message view keeps its
            // designed page.
            SetTipState(string.Empty, (int)m_TipState);

            base.OnInit(userData);
        }

        protected override void AddEventListener()
        {
            ui_SureBtn.onClick.Add(OnSureBtn);
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.StartLesson, OnStartLessonRequest);
            base.AddEventListener();
        }


        protected override void RemoveEventListener()
        {
            ui_SureBtn.onClick.Remove(OnSureBtn);
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.StartLesson, OnStartLessonRequest);
            base.RemoveEventListener();
        }


        /// <summary>
        /// 确定按钮
        /// </summary>
        private void OnSureBtn()
        {
            // Read before HideView, because HideView empties m_CurWebDefineUrl.
            string url = m_CurWebDefineUrl;
            HideView();

            if (m_TipState == TipState.RepeatLogin)
            {
                // Leaving a repeat login empties the token before Login opens, so the new session
                // starts without the old credentials.
                GameEntry.orientation.SwitchOrientation(true, () =>
                {
                    GameEntry.webRequest.UpdateToken(string.Empty);
                    GameEntry.FairyGUI.CloseAllViews();
                    GameEntry.FairyGUI.OpenView(UIView.Login);
                });
            }
            else
            {
                // With the close popup open, the overlay is only hidden and no navigation happens.
                if (GameEntry.FairyGUI.HasViewController(UIView.KDTSClosePopup))
                {
                    return;
                }

                GameEntry.orientation.SwitchOrientation(false, () =>
                {
                    GameEntry.FairyGUI.CloseAllViews();
                    // Only a StartLesson URL goes back to course detail. Every other URL,
                    // including the empty one, goes to the home page.
                    if (WebUrlDefine.StartLesson.Equals(url))
                    {
                        GameEntry.FairyGUI.OpenView(UIView.CourseDetial, GameEntry.DataService.GetDataService<BeInClassDataService>().courseDetialType);
                    }
                    else
                    {
                        GameEntry.FairyGUI.OpenView(UIView.HomePage);
                    }
                });
            }
        }

        /// <summary>
        /// 显示模拟加载界面
        /// </summary>
        /// <param name="time"></param>
        /// <param name="str"></param>
        public void ShowSimulatedLoading(int time, string str = "")
        {
            if (m_TipState == TipState.RepeatLogin)
            {
                return;
            }

            // Set directly, this is the only shown way out of the None state.
            m_TipState = TipState.Loading;
            GameEntry.FairyGUI.ShowLoading();
            // A single run after `time` seconds. The state is checked again when the timer fires,
            // because a repeat-login tip may have arrived in the meantime and must stay visible.
            Timers.inst.Add(time, 1, (o) =>
            {
                if (m_TipState != TipState.RepeatLogin)
                {
                    HideView();
                }
            });
            if (!string.IsNullOrEmpty(str))
            {
                View.GetChild("n13").asTextField.text = str;
            }
        }
        /// <summary>
        /// 是否可领取课程
        /// </summary>
        /// <param name="canReceiveLesson"></param>
        public void SetCanReceiveLesson(bool canReceiveLesson)
        {
            m_canReceiveLesson = canReceiveLesson;
        }

        /// <summary>
        /// 领取课程请求
        /// </summary>
        /// <param name="success"></param>
        /// <param name="responseInfo"></param>
        /// <param name="responseId"></param>
        private void OnStartLessonRequest(bool success, ResponseInfo responseInfo, string responseId)
        {
            // Responses that arrive while the gate is closed are ignored entirely.
            if (!m_canReceiveLesson) return;

            // Cleared before success is checked, so a failed response also uses up the gate.
            m_canReceiveLesson = false;
            if (success)
            {
                var content = responseInfo.ToData<StudentBeInClass>();
                if (content == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(content.groupKey))
                {
                    GameEntry.FairyGUI.ShowView(UIView.KDTSSystemBroken);
                }
                else
                {
                    // The entry with self == 1 is the current student's record.
                    var myRecord = content.stuVideoDTOList.Find(o => o.self == 1);

                    //否则，UI已经打开了，直接把数据赋给界面就可以了
                    var beInClass = GameEntry.FairyGUI.GetView<BeInClassMainViewController>(UIView.BeInClassMain);
                    if (beInClass != null)
                    {
                        beInClass.SetDefaultStar(myRecord.stars);
                    }
                    else
                    {
                        // With the class view not open yet, the stars are parked in the data
                        // service for later use.
                        GameEntry.DataService.GetDataService<BeInClassDataService>().courseStar = myRecord.stars;
                    }
                }
            }
        }

        /// <summary>
        /// 设置加载界面显示状态
        /// </summary>
        /// <param name="response">请求</param>
        /// <param name="state">状态</param>
        public void SetTipState(string response, int state)
        {
            // Runs on entry to RepeatLogin even from None, where the state itself does not change
            // below.
            if (((int)m_TipState) != state && state == ((int)TipState.RepeatLogin))
            {
                GameEntry.webRequest.UpdateToken(string.Empty);
            }

            // None and RepeatLogin are never left here. For example, from None a call with 2
            // changes nothing. From Loading, a call with 4 switches the page to 4 and locks the
            // state.
            if (m_TipState != TipState.None && m_TipState != TipState.RepeatLogin)
            {
                ui_TipCtr.SetSelectedIndex(state);
                m_TipState = (TipState)state;
            }

            // Stored in every case, so the sure button routes by the latest request even when the
            // tip did not change.
            m_CurWebDefineUrl = response;
        }

        public bool IsShow()
        {
            return m_isShow;
        }

        /// <summary>
        /// In the None state, hiding immediately shows the view again, so a message loading view
        /// cannot be dismissed this way; it stays shown with its timeout.
        /// </summary>
        public override void HideView()
        {
            base.HideView();
            m_CurWebDefineUrl = string.Empty;
            if (m_TipState == TipState.None)
            {
                ShowView();
                return;
            }
            // Hiding stops a pending timeout, so a hidden overlay cannot later flip its tip.
            if (Timers.inst.Exists(OnTimeOut))
            {
                Timers.inst.Remove(OnTimeOut);
            }
            m_isShow = false;
        }

        public override void ShowView()
        {
            base.ShowView();

            // Removing before adding restarts the 40-second countdown on each show instead of
            // stacking timers.
            if (Timers.inst.Exists(OnTimeOut))
            {
                Timers.inst.Remove(OnTimeOut);
            }
            // A repeat-login tip gets no timeout and leaves m_isShow as it was.
            if (m_TipState != TipState.RepeatLogin)
            {
                Timers.inst.Add(40f, 1, OnTimeOut);
                m_isShow = true;
            }
        }

        private void OnTimeOut(object o)
        {
            // The network check decides between page 3 (unreachable) and page 2 (timed out).
            var index = GameEntry.webRequest.IsNotReachable ? (int)TipState.NotReach : (int)TipState.TimeOut;
            SetTipState(m_CurWebDefineUrl, index);
        }

        public override void OnDestroy()
        {
            m_CurWebDefineUrl = string.Empty;
            base.OnDestroy();
        }

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            if (m_isShow)
            {
                // Re-evaluated every frame, so the overlay reappears as soon as the KDTSPopup
                // closes.
                View.visible = !GameEntry.FairyGUI.HasViewController(UIView.KDTSPopup);
            }
        }
    }
}
