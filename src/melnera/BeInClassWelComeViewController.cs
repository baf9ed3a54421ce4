/*
 * Shows a three-second welcome countdown before class and then switches to the class view. OnInit
 * reads an object array of lesson details and course type. A type of 0 posts a start-lesson
 * request for the logged-in student. A one-second timer started in AddEventListener counts down
 * the label. Either the countdown reaching zero or a tap on the timer button calls EnterClass.
 * EnterClass closes this view, the course detail view and the home page, then opens the class view
 * with the same userData.
 */
using FairyGUI;
using GameFramework;
using UnityGameFramework.Runtime;

namespace melnera
{
    public class BeInClassWelComeViewController : ViewControllerBase
    {
        GLoader loader;
        GButton btnTimer;
        private GTextField ui_timeTxt;
        /// <summary>
        /// Seconds left in the countdown; decremented by SplashEnd and shown through the "count"
        /// variable of the timer label.
        /// </summary>
        private int m_repeat = 3;
        private object m_data;
        private object m_asset;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            m_data = userData;
            btnTimer= View.GetChild("timer").asButton;
            ui_timeTxt = View.GetChildByPath("timer.title").asTextField;
            ui_timeTxt.SetVar("count", m_repeat.ToString()).FlushVars();

            // userData must be an object array: index 0 the CourseDetailsData and index 1 the
            // course type as a boxed int, as built by the course detail view.
            object[] data = userData as object[];
            CourseDetailsData courseData = data[0] as CourseDetailsData;
            int type=(int)data[1];

            // Only type 0 posts StartLesson; any other type, such as 1 for a replay, enters the
            // class without that request.
            if (0 == type)
            {
                int studentId = GameEntry.DataService.GetDataService<RoleDataService>().loginData.identityId;
                GameEntry.webRequest.PostJson(WebUrlDefine.StartLesson, new { studentId = studentId, lessonId = courseData.lessonId, remark = string.Empty });
                GameEntry.webRequest.SignLoading(WebUrlDefine.StartLesson, UIView.BeInClassMain);

                GameEntry.FairyGUI.GetView<LoadingViewController>(UIView.Loading).SetCanReceiveLesson(true);
                

            }
            // The star count of the class data service is reset to 0 before every class entry.
            GameEntry.DataService.GetDataService<BeInClassDataService>().courseStar = 0;
            GameEntry.webRequest.Show4GNetTip(GameEntry.Localization.GetString("CarrierDataNetworkTip"));
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            // Fires SplashEnd once a second, m_repeat times. Removing it in RemoveEventListener
            // stops the countdown if the view goes away early.
            Timers.inst.Add(1f, m_repeat, this.SplashEnd);
            btnTimer.onClick.Add(OnClose);
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            Timers.inst.Remove(this.SplashEnd);
            btnTimer.onClick.Remove(OnClose);
        }

        private void OnClose()
        {
            EnterClass();
        }

        void OnServiceWelCome(bool success, UtilityModule.ResponseInfo responseInfo, string responseId)
        {
        }
        private void LoadTexture(UnityEngine.Texture2D texture)
        {
            loader.SetWebTexture(texture);
        }

        /// <summary>
        /// With m_repeat at 3 the label shows 2, then 1, and the third tick reaches 0 and enters
        /// the class.
        /// </summary>
        private void SplashEnd(object o)
        {
            m_repeat--;
            if (m_repeat <= 0)
            {
                EnterClass();
            }
            else
            {
                ui_timeTxt.SetVar("count",m_repeat.ToString()).FlushVars();
                
            }
        }
        
        /// <summary>
        /// Both the button and the last tick end up here, and closing this view first triggers
        /// RemoveEventListener, which stops the timer.
        /// </summary>
        private void EnterClass()
        {
            GameEntry.FairyGUI.CloseView(ViewId);
            GameEntry.FairyGUI.CloseView(UIView.CourseDetial);
            GameEntry.FairyGUI.CloseView(UIView.HomePage);
            GameEntry.FairyGUI.OpenView(UIView.BeInClassMain, m_data);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Releases an asset only if one was stored in m_asset, then clears the reference.
            if (m_asset != null)
            {
                GameEntry.Resource.UnloadAsset(m_asset);
                m_asset = null;
            }
        }


    }
}
