/*
 * Two-state toggle: each click flips the select controller between pages 0 and 1, and Select
 * reports true on page 1.
 */
using GameFramework.DataTable;
using UnityEngine;
using UtilityModule;
using GameFramework;
using FairyGUI;
using GameFramework.Event;

namespace melnera
{
    public class UIRadio : GComponent
    {
        public const string URL = "ui://CommonPackage/RadioBtn";
        protected Controller ui_ctr;
        bool m_select;

        public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
        {
            base.ConstructFromXML(cxml);

            this.ui_ctr = GetController("select");

            // The click lambda captures select, which keeps the state across clicks. It starts at
            // 0, so Select is false until the first click.
            var select = 0;
            this.ui_ctr.SetSelectedIndex(select);

            this.onClick.Set(() =>
            {
                select = select == 0 ? 1 : 0;
                m_select = select == 1;
                this.ui_ctr.SetSelectedIndex(select);
            });
        }

        public bool Select
        {
            get { return m_select; }
        }

        public static UIRadio CreateInstance()
        {
            return UIPackage.CreateObject("CommonPackage", "RadioBtn") as UIRadio;
        }
    }
}
