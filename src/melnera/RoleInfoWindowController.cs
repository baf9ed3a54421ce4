/*
 * Collects a player's nickname, gender and optional head picture, then submits them to the server.
 * OnInit binds the widgets, AddEventListener wires the clicks and two web-request replies, and
 * OnUpdate gates the continue button every frame. Picking a picture uploads it at once, and the
 * URL in the upload reply is stored for the later role-info post. A successful role-info post and
 * the skip button both lead to the same card-info request for the logged-in user.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;
using FairyGUI;
using UnityGameFramework.Runtime;
using LitJson;
using UtilityModule;

namespace melnera
{
    public class RoleInfoWindowController : WindowControllerBase
    {
        private UITextInput m_NameInput;
        private GButton m_BoyBtn;
        private GButton m_GirlBtn;
        private GButton m_IgnoreBtn;
        private GButton m_GoOnBtn;
        private Controller m_headCtr;
        private GButton m_addBtn;
        private GLoader m_headLoader;
        private Texture2D m_headTexture;
        private RoleDataService m_RoleDataService;
        private Controller m_BoyCtr;
        private Controller m_GirlCtr;
        private GButton m_closeBut;
        /// <summary>
        /// Gender sent with the role info: 1 after the boy button and 0 after the girl button.
        /// OnInit starts it at 1 although neither button shows as selected.
        /// </summary>
        private int m_sex;
        private IWebRequestUtility webRequest;
        /// <summary>
        /// Set only by a successful head-upload reply, and null until one arrives; OnGotoBtnClick
        /// posts whatever value it holds at that moment.
        /// </summary>
        private string HeadUrl;
        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            GComponent Head = View.GetChild("Head").asCom;
            m_addBtn = Head.GetChild("AddBtn").asButton;
            m_headLoader = Head.GetChild("HeadLoad").asLoader;
            m_headCtr = Head.GetController("HasHeadCtr");
            // Page 0 of the head controller is the no-picture state; a picked picture switches it
            // to 1.
            m_headCtr.SetSelectedIndex(0);
            m_NameInput = View.GetChild("NameInput") as UITextInput;
            m_BoyBtn = View.GetChild("BoyBtn").asButton;      
            m_GirlBtn = View.GetChild("GirlBtn").asButton;
            m_IgnoreBtn = View.GetChild("IgnoreBtn").asButton;
            m_GoOnBtn = View.GetChild("GoOnBtn").asButton;
            m_closeBut = View.GetChild("n15").asButton;
            m_closeBut.visible = false;
            m_BoyCtr = m_BoyBtn.GetController("Select");
            m_GirlCtr = m_GirlBtn.GetController("Select");
            // Both gender controllers start at 0, so neither button is selected and OnUpdate keeps
            // continue disabled until one is clicked.
            m_BoyCtr.SetSelectedIndex(0);
            m_GirlCtr.SetSelectedIndex(0);
            m_sex = 1;
            m_NameInput.SetInputType(UITextInput.InputType.NameInput);
            m_RoleDataService = GameEntry.DataService.GetDataService<RoleDataService>();
            webRequest = GameEntry.webRequest;
        }
        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            // The sum of the two selection indexes is 0 only while no gender button has been
            // clicked; for example, boy gives 1 + 0 = 1, which enables the button once a name is
            // typed.
            if (string.IsNullOrEmpty(m_NameInput.Text) || m_BoyCtr.selectedIndex + m_GirlCtr.selectedIndex == 0)
            {
                m_GoOnBtn.enabled = false;
            }
            else
            {
                m_GoOnBtn.enabled = true;
            }
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }
        private void onCloseClick()
        {
            GameEntry.FairyGUI.CloseAllViews();
        }
        protected override void AddEventListener()
        {
            base.AddEventListener();
            webRequest.RegisterWebRequest(WebUrlDefine.RoleSetInfo, RegistRequestSetRoleInfo);
            webRequest.RegisterWebRequest(WebUrlDefine.RoleSetHead, RegistRequestSetHead);
            m_addBtn.onClick.Add(OnHeadBtnClick);
            m_BoyBtn.onClick.Add(OnBoyBtnClick);
            m_GirlBtn.onClick.Add(OnGirlBtnClick);
            m_IgnoreBtn.onClick.Add(OnIgnoreBtnClick);
            m_GoOnBtn.onClick.Add(OnGotoBtnClick);
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            webRequest.UnRegisterWebRequest(WebUrlDefine.RoleSetInfo);
            webRequest.UnRegisterWebRequest(WebUrlDefine.RoleSetHead);
            // OnHeadBtnClick adds this handler rather than AddEventListener, so it is removed here
            // with the rest.
            m_headLoader.onClick.Remove(OnHeadBtnClick);
            m_addBtn.onClick.Remove(OnHeadBtnClick);
            m_BoyBtn.onClick.Remove(OnBoyBtnClick);
            m_GirlBtn.onClick.Remove(OnGirlBtnClick);
            m_IgnoreBtn.onClick.Remove(OnIgnoreBtnClick);
            m_GoOnBtn.onClick.Remove(OnGotoBtnClick);
        }
        private void RegistRequestSetHead(bool success, ResponseInfo responseInfo, string responseId)
        {
            // The reply id is also compared, so only the head-upload reply can overwrite the
            // stored URL.
            if (success && WebUrlDefine.RoleSetHead.Equals(responseId) && responseInfo.data != null)
            {
                HeadUrl = responseInfo.data.ToString();
            }
        }
        private void RegistRequestSetRoleInfo(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                // Same request as the skip button, so saving and skipping continue the same way
                // once the server accepts the role info.
                GameEntry.webRequest.Get(WebUrlDefine.GetCardsInfo, UtilityExtension.Pack(m_RoleDataService.loginData.identityId));
            }
        }
        private void OnBoyBtnClick()
        {
            m_sex = 1;
            m_BoyCtr.selectedIndex = 1;
            m_GirlCtr.selectedIndex = 0;
        }
        private void OnGirlBtnClick()
        {
            m_sex = 0;
            m_BoyCtr.selectedIndex = 0;
            m_GirlCtr.selectedIndex = 1;
        }
        private void OnHeadBtnClick()
        {
            m_addBtn.visible = false;
            // The add button is hidden from here on, so clicking the displayed picture is how the
            // user picks again.
            m_headLoader.onClick.Add(OnHeadBtnClick);
            // The callback shows the chosen texture, switches to the has-picture page, and uploads
            // it as PNG bytes under the form field "file"; HeadUrl changes only when the server
            // replies.
            GameEntry.photo.StartPickImage(false, delegate (Texture2D texture, string path) {
                m_headLoader.texture = new NTexture(texture);
                m_headCtr.selectedIndex = 1;
                m_headTexture = texture;
                byte[] bytes = m_headTexture.EncodeToPNG();
                WWWForm form = new WWWForm();
                form.AddBinaryData("file", bytes);
                webRequest.PostForm(WebUrlDefine.RoleSetHead, form);
            }, 100);
        }
        private void OnIgnoreBtnClick()
        {
            GameEntry.webRequest.Get(WebUrlDefine.GetCardsInfo, UtilityExtension.Pack(m_RoleDataService.loginData.identityId));
        }
        private void OnGotoBtnClick()
        {
            // OnUpdate already disables the button for an empty name; this check shows a message
            // instead.
            if (string.IsNullOrEmpty(m_NameInput.Text))
            {
                GameEntry.FairyGUI.ShowMessage("setPeopleName");
                return;
            }
            CSRoleInfo roleInfo = new CSRoleInfo();
            roleInfo.nickName = m_NameInput.Text;
            roleInfo.userId = m_RoleDataService.loginData.identityId;
            roleInfo.gender = m_sex;
            roleInfo.headImgUrl = HeadUrl;
            webRequest.PostJson(WebUrlDefine.RoleSetInfo, roleInfo);
        }

        public override void OnDestroy()
        {
            // Releases the photo picker used by OnHeadBtnClick before the request reference is
            // cleared.
            GameEntry.photo.Destroy();
            webRequest = null;
            base.OnDestroy();
        }
        public override void OnHide()
        {
            base.OnHide();
        }
    }
}
