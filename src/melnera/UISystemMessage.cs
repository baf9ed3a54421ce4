/*
 * Floating toast that shows a message, animates it and removes itself. SetMessage centers the
 * toast, grows it from 0.8 to full scale, fades it and moves it up. It then raises messageEnd once
 * and disposes the component.
 */
using GameFramework.DataTable;
using UnityEngine;
using UtilityModule;
using GameFramework;
using FairyGUI;
using GameFramework.Event;

namespace melnera
{
    public class UISystemMessage : GComponent
    {
        public const string URL = "ui://CommonPackage/LabelSysMessage";
        GTextField ui_MsgLabel;

        public delegate void MessageEnd(string message);

        public event MessageEnd messageEnd;

        public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
        {
            base.ConstructFromXML(cxml);
            // Not touchable, so clicks pass through the toast.
            this.touchable = false;
            this.ui_MsgLabel = GetChild("title").asTextField;
            this.SetPivot(0.5f, 0.5f);
        }

        public void SetMessage(string info)
        {
            this.ui_MsgLabel.text = info;
            CommonUtility.SetViewPositionByAlign(this, EViewAlignType.MiddleCenter);
            this.SetScale(0.8f, 0.8f);
            this.TweenFade(0f, 1f).SetDelay(1.5f);
            this.TweenScale(new Vector2(1f, 1f), 0.5f).SetEase(EaseType.BackOut);
            // Rises 150 pixels over 1.5 s after a 1 s delay, ending at 2.5 s. The fade to 0 runs
            // for 1 s from 1.5 s, so both finish together.
            this.TweenMoveY(this.y - 150, 1.5f).SetDelay(1.0f).OnComplete(
                () =>
                {
                    if(this.messageEnd != null)
                    {
                        this.messageEnd(info);
                        // Cleared after the call, so the handlers are not kept or raised again.
                        this.messageEnd = null;
                    }
                    Dispose();
                });
        }

        public static UISystemMessage CreateInstance()
        {
            return UIPackage.CreateObject("CommonPackage", "LabelSysMessage") as UISystemMessage;
        }
    }
}
