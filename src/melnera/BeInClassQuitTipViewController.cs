/*
 * Shows a confirm prompt for leaving a class in progress. Cancel closes only the prompt. Submit
 * also closes the class view and reopens the course detail view for the lesson passed in as
 * userData.
 */
using FairyGUI;
using UnityEngine;
using UnityGameFramework.Runtime;
namespace melnera
{
    public class BeInClassQuitTipViewController : ViewControllerBase
    {
        GButton ui_CancelBtn;
        GButton ui_SubmitBtn;

        private int m_lessonId;
        private CourseDetialType courseDetailType;
        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            // userData must be the CourseDetialType of the lesson being left; it is kept so the
            // detail view can be reopened for the same lesson.
            courseDetailType = (CourseDetialType)userData;
            ui_CancelBtn = View.GetChild("cancel").asButton;
            ui_SubmitBtn = View.GetChild("submit").asButton;
        }
        protected override void AddEventListener()
        {
            base.AddEventListener();

            ui_CancelBtn.onClick.Add(Close);
            ui_SubmitBtn.onClick.Add(CloseBeInClassView);
        }
        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            ui_CancelBtn.onClick.Remove(Close);
            ui_SubmitBtn.onClick.Remove(CloseBeInClassView);
        }

        /// <summary>
        /// Order matters: the prompt closes itself first, then the class view, and the detail view
        /// opens last with the stored course type.
        /// </summary>
        private void CloseBeInClassView()
        {
            Close();
            GameEntry.FairyGUI.CloseView(UIView.BeInClassMain);
            GameEntry.FairyGUI.OpenView(UIView.CourseDetial, courseDetailType);
        }


        public override void OnDestroy()
        {
            base.OnDestroy();
            ui_CancelBtn = null;
            ui_SubmitBtn = null;
        }

    }
}
