/*
 * Drives a settings screen: it binds the view's buttons and two sliders, loads stored volumes and
 * a device switch into them, and sends each press on to another view, window or setting. OnInit
 * reads the children and their starting values. AddEventListener and RemoveEventListener attach
 * and detach the same ten handlers in matching pairs. Volumes are stored in Setting as fractions
 * from 0 to 1 while the sliders show 0 to 100, so values are multiplied by 100 on the way in and
 * divided by 100 on the way out.
 */
using FairyGUI;
using UnityEngine;
using UtilityModule;

namespace melnera
{
    public class SettingViewController : ViewControllerBase
    {
        private GButton ui_CloseBtn;
        private GButton ui_AboutUsBtn;
        private GButton ui_LoginBtn;
        private GSlider ui_MusicSlider;
        private GSlider ui_UIMusicSlider;
        private GButton ui_CheckSetBtn;
        private GButton ui_CheckBtn;
        private GButton ui_WipeCacheBtn;
        private GButton ui_AgreementBtn;
        private GButton ui_AgreePrivacyBut;
        /// <summary>
        /// Controller named "button" on CheckSetBtn; index 0 shows the DeviceProSwitch setting as
        /// true and index 1 as false, as set in OnInit and OnCheckSetBtn.
        /// </summary>
        private Controller ui_DeviceProSwitch;
        private GTextField VersionTxt;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);

            VersionTxt = View.GetChild("VersionTxt").asTextField;
            // Fills the text's "value" variable with the application version; FlushVars applies
            // the substitution to the shown text.
            VersionTxt.SetVar("value", Application.version).FlushVars();
            ui_CloseBtn = View.GetChild("CloseBtn").asButton;
            ui_AboutUsBtn = View.GetChild("AboutUsBtn").asButton;
            ui_LoginBtn = View.GetChild("LoginBtn").asButton;
            ui_MusicSlider = View.GetChild("MusicSlider").asSlider;
            ui_UIMusicSlider = View.GetChild("UIMusicSlider").asSlider;
            ui_CheckSetBtn = View.GetChild("CheckSetBtn").asButton;
            ui_DeviceProSwitch = ui_CheckSetBtn.GetController("button");
            ui_CheckBtn = View.GetChild("CheckBtn").asButton;
            ui_WipeCacheBtn = View.GetChild("WipeCacheBtn").asButton;
            ui_AgreementBtn = View.GetChild("AgreementBtn").asButton;
            ui_AgreePrivacyBut = View.GetChild("AgreePrivacyBut").asButton;

            ui_WipeCacheBtn.visible = false;

            // A missing key falls back to 0.5 for music and 0.7 for UI sound, which show as 50 and
            // 70 on the sliders.
            ui_MusicSlider.value = GameEntry.Setting.GetFloat("Setting.MusicVolume", 0.5f) * 100;
            ui_UIMusicSlider.value = GameEntry.Setting.GetFloat("Setting.UISoundVolume", 0.7f) * 100;

            var sw = GameEntry.Setting.GetBool("DeviceProSwitch");
            // Maps the stored flag to the controller page: true gives 0, false gives 1.
            ui_DeviceProSwitch.SetSelectedIndex(sw ? 0 : 1);
        }
        protected override void AddEventListener()
        {
            base.AddEventListener();
            ui_CloseBtn.onClick.Add(OnCloseBtn);
            ui_AboutUsBtn.onClick.Add(OnAboutUsBtn);
            ui_LoginBtn.onClick.Add(OnLoginBtn);
            ui_CheckBtn.onClick.Add(OnCheckBtn);
            ui_CheckSetBtn.onClick.Add(OnCheckSetBtn);
            ui_WipeCacheBtn.onClick.Add(OnWipeCacheBtn);
            ui_AgreementBtn.onClick.Add(OnAgreementBtn);
            ui_AgreePrivacyBut.onClick.Add(OnAgreePrivacyBtn);
            // Volumes are applied when the grip is released, not while it is being dragged.
            ui_MusicSlider.onGripTouchEnd.Add(OnMusicSlider);
            ui_UIMusicSlider.onGripTouchEnd.Add(OnUIMusicSlider);
        }
        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            ui_CloseBtn.onClick.Remove(OnCloseBtn);
            ui_AboutUsBtn.onClick.Remove(OnAboutUsBtn);
            ui_LoginBtn.onClick.Remove(OnLoginBtn);
            ui_CheckBtn.onClick.Remove(OnCheckBtn);
            ui_CheckSetBtn.onClick.Remove(OnCheckSetBtn);
            ui_WipeCacheBtn.onClick.Remove(OnWipeCacheBtn);
            ui_AgreementBtn.onClick.Remove(OnAgreementBtn);
            ui_AgreePrivacyBut.onClick.Remove(OnAgreePrivacyBtn);
            ui_MusicSlider.onGripTouchEnd.Remove(OnMusicSlider);
            ui_UIMusicSlider.onGripTouchEnd.Remove(OnUIMusicSlider);
        }
        private void OnCloseBtn()
        {
            // The settings view closes first, then HomePage is opened only when no controller for
            // it exists, so an existing one is not opened again.
            Close();
            if (!GameEntry.FairyGUI.HasViewController(UIView.HomePage))
            {
                //如果游戏界面不存在，则是第一次进入游戏
                GameEntry.FairyGUI.OpenView(UIView.HomePage);
            }
        }
        private void OnAboutUsBtn()
        {
            GameEntry.FairyGUI.OpenWindow(UIView.AboutUS);
        }
        private void OnLoginBtn()
        {
            // Every view is closed before the orientation switch; clearing the token and opening
            // Login happen in the callback handed to SwitchOrientation, so they run only when that
            // call invokes it.
            GameEntry.FairyGUI.CloseAllViews();
            GameEntry.orientation.SwitchOrientation(true, () =>
            {
                //退出登录请求
                GameEntry.webRequest.UpdateToken(string.Empty);
                GameEntry.FairyGUI.OpenView(UIView.Login);
            });
        }
        private void OnCheckBtn()
        {
            CourseDetailsData courseDetails = new CourseDetailsData();
            // DevicePro receives an empty CourseDetailsData and the value 1 as its two parameters.
            GameEntry.FairyGUI.OpenWindow(UIView.DevicePro, new WindowParams()
            {
                Params = new object[] { courseDetails, 1 }
            });
        }
        private void OnCheckSetBtn()
        {
            bool sw = GameEntry.Setting.GetBool("DeviceProSwitch");
            // Toggles and saves at once, then moves the controller to match: a stored false
            // becomes true and shows page 0.
            GameEntry.Setting.SetBool("DeviceProSwitch", !sw);
            GameEntry.Setting.Save();
            ui_DeviceProSwitch.SetSelectedIndex(!sw ? 0 : 1);
        }
        private void OnWipeCacheBtn()
        {


        }
        private void OnAgreementBtn()
        {
            // The settings view is closed before the agreement view opens; the parameter string is
            // built from the Setting view id, a comma and the agreement type as an integer.
            GameEntry.FairyGUI.CloseView(UIView.Setting);
            //用户协议
            string param = CommonUtility.StringBuilder(UIView.Setting, ",", (int)AboutUsType.UserAgreement);
            GameEntry.FairyGUI.OpenView(UIView.HorizontalAgree, param);
        }
        private void OnAgreePrivacyBtn()
        {
            // Same flow as OnAgreementBtn, with the privacy type in the parameter string.
            GameEntry.FairyGUI.CloseView(UIView.Setting);
            //隐私协议
            string param = CommonUtility.StringBuilder(UIView.Setting, ",", (int)AboutUsType.PrivacyProtocol);
            GameEntry.FairyGUI.OpenView(UIView.HorizontalAgree, param);
        }
        private void OnMusicSlider()
        {
            // Turns the slider's 0 to 100 back into a 0 to 1 volume: 35 becomes 0.35.
            var value = (float)ui_MusicSlider.value / 100;
            GameEntry.Sound.SetVolume("Music", value);
        }
        private void OnUIMusicSlider()
        {
            var value = (float)ui_UIMusicSlider.value / 100;
            // One slider drives the UISound and Sound groups and FairyGUI's own UI sound volume,
            // so all three stay equal.
            GameEntry.Sound.SetVolume("UISound", value);
            GameEntry.Sound.SetVolume("Sound", value);
            GRoot.inst.soundVolume = value;


        }
        public override void OnDestroy()
        {
            base.OnDestroy();
        }

    }
}
