/*
 * Handles the image-code step of phone login. OnInit takes the phone number from the WindowParams
 * and asks the server for a code image right away. Tapping the image loader asks for a new one.
 * CheckCodeRequest turns each base64 reply into a texture and clears any typed text. Confirm
 * stores the typed code in RoleDataService and posts it with the phone number to the phone-check
 * endpoint. The request handler is registered and unregistered by URL together with the button
 * listeners.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

namespace melnera
{
    /// <summary>
    /// 检查验证码
    /// </summary>
    public class CheckCodeWindowController : WindowControllerBase
    {


        private UITextInput m_CheckInput;
        private GLoader m_CheckLoader;
        private GButton m_CancelBtn;
        private GButton m_SureBtn;

        private string m_PhoneNum;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            m_CheckInput = View.GetChild("CheckInput") as UITextInput;
            m_CheckLoader = View.GetChild("CheckLoader").asLoader;
            m_CancelBtn = View.GetChild("CanceBtn").asButton;
            m_SureBtn = View.GetChild("SureBtn").asButton;
            m_CheckInput.SetInputType(UITextInput.InputType.ImageCode);
            // userData must be a WindowParams whose Params holds the phone number as a string; any
            // other type throws at the casts.
            WindowParams windowParams = (WindowParams)userData;
            m_PhoneNum = (string)windowParams.Params;
            CSCheckCode data = new CSCheckCode();
            data.phoneNumber = m_PhoneNum;
            data.identitier = (int)CSIdentifier.IdentifierStudent;
            GameEntry.webRequest.PostJson(WebUrlDefine.CheckCode, data);
        }

        /// <summary>
        /// Sends the same request as OnInit with the stored phone number, so each tap on the image
        /// fetches a new code image.
        /// </summary>
        private void onTihuanCode()
        {
            CSCheckCode data = new CSCheckCode();
            data.phoneNumber = m_PhoneNum;
            data.identitier = (int)CSIdentifier.IdentifierStudent;
            GameEntry.webRequest.PostJson(WebUrlDefine.CheckCode, data);
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.CheckCode, CheckCodeRequest);
            m_SureBtn.onClick.Add(OnSureBtnClick);
            m_CancelBtn.onClick.Add(OnCancelBtnClick);
            m_CheckLoader.onClick.Add(onTihuanCode);
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            // The handler is removed by URL alone, so any other handler registered for CheckCode
            // is dropped as well.
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.CheckCode);
            m_SureBtn.onClick.Remove(OnSureBtnClick);
            m_CancelBtn.onClick.Remove(OnCancelBtnClick);
            m_CheckLoader.onClick.Remove(onTihuanCode);
        }

        /// <summary>
        /// 刷新倒计时
        /// </summary>
        private void RefreshTime()
        {
            // Does nothing unless the login view controller exists and is a LoginViewController.
            var loginWindow = GameEntry.FairyGUI.GetViewController(UIView.Login) as LoginViewController;
            if (loginWindow != null)
            {
                loginWindow.RefreshTime();
            }
        }
        private void CheckCodeRequest(bool success, UtilityModule.ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                // Each new image clears the old entry, because the typed text belonged to the
                // previous image.
                if (!string.IsNullOrEmpty(m_CheckInput.Text))
                {
                    m_CheckInput.Text = "";

                }

                // The reply data is a base64 string that CommonUtility decodes into a Texture2D,
                // which is then wrapped for the loader.
                m_CheckLoader.texture = new NTexture(CommonUtility.GetTextureFromBase64String(responseInfo.data.ToString()));
            }
        }

        private void OnSureBtnClick()
        {
            // An empty entry shows the "CheckPhoneEmpty" message and sends nothing.
            if (string.IsNullOrEmpty(m_CheckInput.Text))
            {
                GameEntry.FairyGUI.ShowMessage("CheckPhoneEmpty");
                return;
            }
            var roleData = GameEntry.DataService.GetDataService<RoleDataService>();
            // The code is saved in RoleDataService before the request, so it is there for later
            // steps whatever the reply turns out to be.
            roleData.SetCheckCode(m_CheckInput.Text);
            CSPhoneNum phoneData = new CSPhoneNum();
            phoneData.code = m_CheckInput.Text;
            phoneData.identitier = (int)CSIdentifier.IdentifierStudent;
            phoneData.phoneNumber = m_PhoneNum;
            GameEntry.webRequest.PostJson(WebUrlDefine.PhoneCheck, phoneData);
        }
        private void OnCancelBtnClick()
        {
            GameEntry.FairyGUI.CloseView(ViewId);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

        }




        public override void OnHide()
        {
            base.OnHide();
       
        }
    }
}
