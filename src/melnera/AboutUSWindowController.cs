/*
 * Drives an about window. OnInit looks up four buttons and the version text, and fills the text's
 * value variable from Application.version once. AddEventListener and RemoveEventListener attach
 * and detach the same four click handlers, so they run in pairs after OnInit. The update button
 * opens the app store entry for the Android app id taken from the built-in build info.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;
using FairyGUI;
using UtilityModule;
using GameFramework.Event;

namespace melnera
{
    public class AboutUSWindowController : WindowControllerBase
    {

        GButton ui_ToUpdateBtn;
        GButton ui_CloseBtn;
        GButton ui_SureBtn;
        GButton ui_WebBtn;
        GButton ui_PhoneBtn;

        GTextField ui_VersionTxt;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            
            ui_ToUpdateBtn = this.View.GetChild("ToUpdateBtn").asButton;
            ui_WebBtn = this.View.GetChild("WebBtn").asButton;
            ui_PhoneBtn = this.View.GetChild("PhoneBtn").asButton;
            ui_SureBtn = this.View.GetChild("SureBtn").asButton;

            ui_VersionTxt = this.View.GetChild("VersionTxt").asTextField;

            // FlushVars is needed for the value set by SetVar to reach the displayed text.
            ui_VersionTxt.SetVar("value",Application.version).FlushVars();

        }

        protected override void AddEventListener()
        {
            ui_SureBtn.onClick.Add(Close);
            ui_ToUpdateBtn.onClick.Add(this.OnToUpdateBtn);
            ui_WebBtn.onClick.Add(OnWebBtn);
            ui_PhoneBtn.onClick.Add(OnPhoneBtn);
            base.AddEventListener();
        }

        protected override void RemoveEventListener()
        {
            // Each Remove passes the same method as its Add, so delegate equality finds and
            // removes that handler.
            ui_SureBtn.onClick.Remove(Close);
            ui_ToUpdateBtn.onClick.Remove(this.OnToUpdateBtn);
            ui_WebBtn.onClick.Remove(OnWebBtn);
            ui_PhoneBtn.onClick.Remove(OnPhoneBtn);
            base.RemoveEventListener();
        }

        void OnToUpdateBtn()
        {
            GameEntry.app.OpenAppStore(GameEntry.BuiltinData.BuildInfo.Android_AppId);
        }


        void OnWebBtn()
        {

        }

        void OnPhoneBtn()
        {
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
