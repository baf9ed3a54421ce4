/*
 * Shows a popup with two buttons. Close dismisses it. The other button sends a GET for the
 * logged-in student's info and then closes the popup straight away.
 */
using FairyGUI;
using System.Collections.Generic;

namespace melnera
{
    public class BuylessonBackWindowController : WindowControllerBase
    {
        /// <summary>
        /// Exposes the base ViewId under a public property name.
        /// </summary>
        public int viewId { get { return ViewId; } }
        private GTextField _nTextTitle;
        private GTextField _nTextValue;
        private GButton _nCloseBut;
        private GButton _nSureBut;
        private RoleDataService m_RoleDataService;
        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            _nTextTitle = View.GetChild("TextTitle").asTextField;
            _nTextValue = View.GetChild("TextValue").asTextField;
            _nCloseBut = View.GetChild("CloseBut").asButton;
            // The "OpenBut" child acts as the confirm button and is wired to onRefreshClick.
            _nSureBut = View.GetChild("OpenBut").asButton;
         

        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            _nCloseBut.onClick.Add(onCloseClick);
            _nSureBut.onClick.Add(onRefreshClick);
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            _nCloseBut.onClick.Remove(onCloseClick);
            _nSureBut.onClick.Remove(onRefreshClick);

        }

        private void onCloseClick()
        {
            GameEntry.FairyGUI.CloseWindow(UIView.BuylessonBack);
        }
        /// <summary>
        /// 刷新
        /// </summary>
        private void onRefreshClick() {

            // The role data service is fetched at click time, so the student id used is whichever
            // login is current at that moment.
            m_RoleDataService = GameEntry.DataService.GetDataService<RoleDataService>();
            GameEntry.webRequest.Get(WebUrlDefine.StudentInfo, new { stuId = m_RoleDataService.loginData.identityId });
            GameEntry.FairyGUI.CloseWindow(UIView.BuylessonBack);
        }

    }
}
