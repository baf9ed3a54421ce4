/*
 * Shows the agreement dialog and records consent. Agreeing stores the Agreement setting as true,
 * saves settings and closes the window. Cancelling opens the NoAgree window on top. Clicking a
 * link in the rich text closes this view and opens HorizontalAgree with a message that says which
 * document to show.
 */
using FairyGUI;
using GameFramework;
using UnityEngine;
using UtilityModule;
using GameFramework.Event;

namespace melnera
{
    /// <summary>
    /// AgreementWindowController 协议页面
    /// </summary>
    public class AgreementWindowController : WindowControllerBase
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
            comAgreement = View.GetChild("content").asCom;
            gRichAgree = comAgreement.GetChild("link").asRichTextField;
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            gRichAgree.onClickLink.Add(OnLinkClick);
            btnAgree.onClick.Add(OnAgreeBtnClick);
            btnCancel.onClick.Add(OnCancelBtnClick);
        }
        private void OnLinkClick(EventContext context)
        {
            // The link data must be integer text naming a DRRichText row id, because int.Parse
            // throws on anything else. The row's Content is compared with the build's AgreePrivacy
            // value to pick the privacy document or the agreement.
            dRRichText = GameEntry.DataTable.GetDataTable<DRRichText>().GetDataRow(int.Parse(context.data.ToString()));
            GameEntry.FairyGUI.CloseView(UIView.Agreement, true);
            string message = "";
            if (dRRichText.Content == GameEntry.BuiltinData.BuildInfo.AgreePrivacy)
            {
                // The message is the Agreement view id, a comma and the document type number,
                // joined by CommonUtility.StringBuilder.
                message = CommonUtility.StringBuilder(UIView.Agreement, ",", (int)DocumentType.Privacy);
            }
            else
            {
                message = CommonUtility.StringBuilder(UIView.Agreement, ",", (int)DocumentType.Agreement);
            }
            GameEntry.FairyGUI.OpenView(UIView.HorizontalAgree, message, true);
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            // Clear removes every handler on these events, not only the ones added in
            // AddEventListener.
            btnAgree.onClick.Clear();
            btnCancel.onClick.Clear();
            gRichAgree.onClickLink.Clear();
        }

        private void OnCancelBtnClick()
        {
            GameEntry.FairyGUI.OpenWindow(UIView.NoAgree, null, true);
        }
        private void OnAgreeBtnClick()
        {
            GameEntry.Setting.SetBool("Agreement", true);
            GameEntry.Setting.Save();
            Close();
        }

    }
}
