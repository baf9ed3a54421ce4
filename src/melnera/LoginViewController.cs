/*
 * Runs phone-and-code login. "Get code" checks the number and posts PhoneCheck. A successful reply
 * starts a 60-step countdown in the code input and flips CheckCodeCtr to page 0. OnUpdate flips it
 * back, with a re-send title, once the input reports a timeout. Login posts the number and code.
 * The reply stores the login data and remembers the phone. It then opens the profile window if the
 * nickname, avatar or gender is missing, and otherwise requests the card info. A two-item looping
 * banner, first-run agreement popup and document links round out the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using UtilityModule;

namespace melnera
{
    public partial class LoginViewController : ViewControllerBase
    {
        GList m_FlashLoader;
        UITextInput m_PhoneInput;
        UITextInput m_CheckInput;
        GButton m_GetCheckBtn;
        GButton m_LoginBtn;
        GButton m_CheckTipBtn;
        GButton m_AgreementBtn;
        GButton m_YingSiBtn;
        Controller m_CheckCodeCtr;
        /// <summary>
        /// Written on init and when a code is sent; not read in this class.
        /// </summary>
        bool isCodeSent=false;


        /// <summary>
        /// Banner position advanced by SplashEnd; cycles 0, 1, 2, 0.
        /// </summary>
        private int m_SplashCount;

        /// <summary>
        /// 角色数据服务
        /// </summary>
        RoleDataService m_RoleDataService;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            m_FlashLoader = View.GetChild("FlashLoader").asList;
            // Disables touch scrolling, so the banner moves only through ScrollToView.
            m_FlashLoader.scrollPane.touchEffect = false;

            m_PhoneInput = View.GetChild("PhoneNumInput") as UITextInput;
            m_CheckInput = View.GetChild("CheckCodeInput") as UITextInput;
            m_GetCheckBtn = View.GetChild("CheckBtn").asButton;
            m_GetCheckBtn.title = GameEntry.Localization.GetString("CheckCode");
            m_LoginBtn = View.GetChild("LoginBtn").asButton;
            m_CheckTipBtn = View.GetChild("CheckTipBtn").asButton;
            m_AgreementBtn = View.GetChild("AgreementBtn").asButton;
            m_YingSiBtn = View.GetChild("yinsiBut").asButton;

            m_CheckCodeCtr = View.GetController("CheckCodeCtr");
            //取消游么扫码登陆
            View.GetChild("YouMeBtn").asButton.visible = false;
            // Index 1 is the state for requesting a code. RefreshTime switches to index 0 while
            // the countdown runs.
            m_CheckCodeCtr.SetSelectedIndex(1);
            isCodeSent = false;
            m_PhoneInput.SetInputType(UITextInput.InputType.Phone);
            m_CheckInput.SetInputType(UITextInput.InputType.CheckCode);

            m_FlashLoader.SetVirtualAndLoop();
            m_FlashLoader.itemRenderer = RenderListItem;
            // Two virtual items in a looping list. RenderListItem gives both the same loader
            // content.
            m_FlashLoader.numItems = 2;
            m_FlashLoader.scrollPane.touchEffect = false;
            //已记录手机号时直接填入
            if (!string.IsNullOrEmpty(GameEntry.Setting.GetString("PhoneNumber")))
            {
                m_PhoneInput.underline.color = Color.yellow;
                var textColor = new Color(0.192f, 0.215f, 0.247f);
                m_PhoneInput.textInput.color = textColor;
                m_PhoneInput.Text = GameEntry.Setting.GetString("PhoneNumber");
            }

            m_RoleDataService = GameEntry.DataService.GetDataService<RoleDataService>();

            // Switches orientation with false, then closes login and opens scan-code login once
            // the switch completes.
            View.GetChild("YouMeBtn").asButton.onClick.Set(() =>
            {
                GameEntry.orientation.SwitchOrientation(false, () =>
                {
                    Close();
                    GameEntry.FairyGUI.OpenView(UIView.ScanCodeLogin);
                });
            });
            //协议弹出窗
            if (!GameEntry.Setting.GetBool("Agreement", false))
            {
                GameEntry.FairyGUI.OpenWindow(UIView.Agreement);
            }
            // Removes the system-broken view that LoadingViewController can open when a lesson has
            // no group key.
            GameEntry.FairyGUI.CloseView(UIView.KDTSSystemBroken, true);
        }


        /// <summary>
        /// 动画结束 切换动画
        /// </summary>
        /// <param name="o"></param>
        private void SplashEnd(object o)
        {
            m_SplashCount++;
            // After index 2, the count wraps to 0 before scrolling.
            if (m_SplashCount > 2)
            {
                m_SplashCount = 0;
            }
            m_FlashLoader.ScrollToView(m_SplashCount);
        }

        /// <summary>
        /// 渲染动画列表 
        /// </summary>
        /// <param name="index"></param>
        /// <param name="obj"></param>
        private void RenderListItem(int index, GObject obj)
        {
            var flashLoader = (obj as GComponent).GetChild("flashLoader").asLoader;
            // Sized to the list, so each item fills the visible banner area.
            flashLoader.width = m_FlashLoader.width;
            flashLoader.height = m_FlashLoader.height;
            flashLoader.url = UIPackage.GetItemURL("LoginPackage", "0");
        }

        public override void OnHide()
        {
            base.OnHide();

        }

        protected override void AddEventListener()
        {
            base.AddEventListener();

            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.Login, RegistRequest);
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.PhoneCheck, CheckPhoneRequest);

            m_LoginBtn.onClick.Add(OnLoginClick);
            m_GetCheckBtn.onClick.Add(OnGetCheckClick);
            m_CheckTipBtn.onClick.Add(OnCheckTipClick);
            m_AgreementBtn.onClick.Add(OnAgreementBtn);
            m_YingSiBtn.onClick.Add(OnAgreePrivacyBtn);
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();

            // Unregistered by URL alone, unlike the registration, which also passed the handler.
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.Login);
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.PhoneCheck);
            m_LoginBtn.onClick.Remove(OnLoginClick);
            m_GetCheckBtn.onClick.Remove(OnGetCheckClick);
            m_CheckTipBtn.onClick.Remove(OnCheckTipClick);
            m_AgreementBtn.onClick.Remove(OnAgreementBtn);
            m_YingSiBtn.onClick.Remove(OnAgreePrivacyBtn);
        }


        /// <summary>
        /// 登陆按钮
        /// </summary>
        private void OnLoginClick()
        {
            // Built before validation; only sent when every check below passes.
            var postInfo = new CSLoginInfo();
            postInfo.identitier = (int)CSIdentifier.IdentifierStudent;
            postInfo.phoneNumber = m_PhoneInput.Text;
            postInfo.code = m_CheckInput.Text;
            if (string.IsNullOrEmpty(m_PhoneInput.Text))
            {
                GameEntry.FairyGUI.ShowMessage("CheckPhoneNumber");
                return;
            }
            long phoneNum = 0;
            long.TryParse(m_PhoneInput.Text, out phoneNum);
            // Accepts only 11-digit numbers starting with 1. For example, 13812345678 /
            // 10000000000 = 1 passes. Non-numeric text parses to 0 and gives 0, and 9-digit or
            // 12-digit values give 0 or 10, so all of these are rejected.
            if (phoneNum / 10000000000 != 1)
            {
                GameEntry.FairyGUI.ShowMessage("CheckPhoneNumber");
                return;
            }
            if (string.IsNullOrEmpty(m_CheckInput.Text))
            {
                GameEntry.FairyGUI.ShowMessage("CheckPhoneEmpty");
                return;
            }
            else if (!string.IsNullOrEmpty(m_CheckInput.Text) && m_CheckInput.Text.Length < 4)
            {
                GameEntry.FairyGUI.ShowMessage("CheckPhoneError");
                return;
            }

            GameEntry.webRequest.PostJson(WebUrlDefine.Login, postInfo);
        }

        /// <summary>
        /// 登陆成功后请求资料
        /// </summary>
        /// <param name="success"></param>
        /// <param name="responseInfo"></param>
        /// <param name="responseId"></param>
        private void RegistRequest(bool success, ResponseInfo responseInfo, string responseId)
        {
            // A failed login does nothing here; the screen stays as it is.
            if (success)
            {
                var data = responseInfo.ToData<LoginData>();

                m_RoleDataService.SetLoginData(data);
                //记录当前输入手机号
                GameEntry.Setting.SetString("PhoneNumber", data.mobileNumber);
                //检测信息是否完善 头像 性别 昵称 没有就卡片页面
                if (string.IsNullOrEmpty(data.nickName) || string.IsNullOrEmpty(data.headImgUrl) || string.IsNullOrEmpty(data.gender))
                {
                    GameEntry.FairyGUI.OpenWindow(UIView.RoleInfo);
                }
                else //完善 获取互动卡片
                {
                    GameEntry.webRequest.Get(WebUrlDefine.GetCardsInfo, UtilityExtension.Pack(data.identityId));
                }
            }
        }

        /// <summary>
        /// Public entry for starting the resend countdown. Page 0 hides the request button until
        /// OnUpdate sees the countdown expire.
        /// </summary>
        public void RefreshTime()
        {
            m_CheckInput.SetTextTime(60);
            m_CheckCodeCtr.SetSelectedIndex(0);
            isCodeSent = true;
        }


        private void OnAgreementBtn()
        {
            // HorizontalAgreeViewController splits this on the comma. The Login id lets back
            // reopen login, and the document type picks its content page.
            GameEntry.FairyGUI.OpenView(UIView.HorizontalAgree, string.Concat(UIView.Login, ",", (int)DocumentType.Agreement));
        }

        private void OnAgreePrivacyBtn()
        {
            //水平文件悬浮层
            GameEntry.FairyGUI.OpenView(UIView.HorizontalAgree, string.Concat(UIView.Login, ",", (int)DocumentType.Privacy));
        }

        private void CheckPhoneRequest(bool success, ResponseInfo response, string responseId)
        {
            if (success)
            {
                // The countdown starts only on a successful reply, so a failed request leaves the
                // button usable.
                RefreshTime();
                GameEntry.FairyGUI.ShowMessage("CheckPhoneSuccess");
                GameEntry.FairyGUI.CloseView(UIView.CheckCode, true);
            }
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        private void OnGetCheckClick()
        {
            if (string.IsNullOrEmpty(m_PhoneInput.Text))
            {
                GameEntry.FairyGUI.ShowMessage("CheckPhoneNumber");
                return;
            }
            long phoneNum;
            long.TryParse(m_PhoneInput.Text, out phoneNum);
            // Same 11-digit check as login, applied before a code is requested.
            if (phoneNum / 10000000000 != 1)
            {
                GameEntry.FairyGUI.ShowMessage("CheckPhoneNumber");
                return;
            }
            var postInfo = new CSPhoneNum();
            postInfo.identitier = (int)CSIdentifier.IdentifierStudent;
            postInfo.phoneNumber = m_PhoneInput.Text;
            GameEntry.webRequest.PostJson(WebUrlDefine.PhoneCheck, postInfo);
        }

        /// <summary>
        /// 收不到验证码
        /// </summary>
        private void OnCheckTipClick()
        {
            // The callback, which opens the WeiXin routine from build info, is passed as the
            // prompt's sure callback. PrompWindowController runs that callback from its submit
            // button.
            GameEntry.FairyGUI.OpenPromp(UIView.Promp, new PropmInfo()
            {
                titleName = GameEntry.Localization.GetString("VerificationCodeNotReceived_Title"),
                content = GameEntry.Localization.GetString("VerificationCodeNotReceived_Content"),
                cancelBtnName = GameEntry.Localization.GetString("VerificationCodeNotReceived_ReviseBtn"),
                sureBtnName = GameEntry.Localization.GetString("VerificationCodeNotReceived_IgnoreBtn"),
            }, () =>
             {
                 GameEntry.app.OpenWeiXinRoutine(GameEntry.BuiltinData.BuildInfo.WeiXinRoutine);
             });
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            // Only while the countdown page is up: once the input reports a timeout, the request
            // button returns, titled for re-sending.
            if (m_CheckCodeCtr.selectedIndex == 0)
            {
                if (m_CheckInput.TimeOut)
                {
                    m_CheckCodeCtr.SetSelectedIndex(1);
                    m_GetCheckBtn.title = GameEntry.Localization.GetString("CheckReCode");
                }
            }
            // Checked every frame; the button is enabled only when both inputs have text.
            if (string.IsNullOrEmpty(m_PhoneInput.Text) || string.IsNullOrEmpty(m_CheckInput.Text))
            {
                m_LoginBtn.enabled = false;
            }
            else
            {
                m_LoginBtn.enabled = true;
            }
        }
    }
}
