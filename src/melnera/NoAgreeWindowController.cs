/*
 * A consent window with two outcomes: agreeing closes only this window, and cancelling quits the
 * application. Its two buttons are looked up on init and wired while listeners are active.
 */
using UtilityModule;
using UnityEngine;
using FairyGUI;

namespace melnera
{
    /// <summary>
    /// 协议弹出窗
    /// </summary>
    public partial class NoAgreeWindowController : WindowControllerBase
    {
        private GButton btnAgree;
        private GButton btnCancel;
        private GComponent comAgreement;
        private GRichTextField gRichAgree;
        private DRRichText dRRichText;
        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            btnAgree = View.GetChild("btnAgree").asButton;
            btnCancel = View.GetChild("btnCancel").asButton;
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            btnAgree.onClick.Add(OnAgreeBtnClick);
            btnCancel.onClick.Add(OnCancelBtnClick);
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            // Clear drops every click handler on these buttons, not only the two added here.
            btnAgree.onClick.Clear();
            btnCancel.onClick.Clear();
        }

        private void OnCancelBtnClick()
        {
            // Application.Quit ends a built player; in the Unity editor it has no effect.
            Application.Quit();
        }

        private void OnAgreeBtnClick()
        {
            // Closes by the NoAgree id rather than this instance's own id.
            GameEntry.FairyGUI.CloseWindow(UIView.NoAgree, true);
        }

    }
}
