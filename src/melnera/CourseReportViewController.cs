/*
 * Shows one page of a course report, chosen by the index in userData. Back closes the report and,
 * when the opener was the Agreement view, reopens that window.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace melnera
{
    /// <summary>
    /// userData is expected as "openerViewId,index" text, for example "27,1".
    /// </summary>
    public class CourseReportViewController : ViewControllerBase
    {
        private GButton ui_BtnBack;
        private string strValue;
        private Controller valueCtl;
        private int openerViewId;
        private int index;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            strValue = userData.ToString();
            ui_BtnBack = View.GetChild("backbtn").asButton;
            valueCtl = View.GetController("contentCtr");
            setValue();
        }

        /// <summary>
        /// Given "27,1", openerViewId becomes 27 and index 1, so contentCtr shows page 1. Text
        /// without a comma changes nothing, and a part that does not parse becomes 0.
        /// </summary>
        private void setValue()
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                string[] strValueArr = strValue.Split(',');
                if (strValueArr != null && strValueArr.Length > 1)
                {
                    int.TryParse(strValueArr[0],out openerViewId);
                    int.TryParse(strValueArr[1], out index);
                    valueCtl.SetSelectedIndex(index);
                }
             
            }
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            ui_BtnBack.onClick.Add(backOnclick);
        }

        protected override void RemoveEventListener()
        {
            ui_BtnBack.onClick.Remove(backOnclick);
        }

        /// <summary>
        /// Any other opener id, including 0 from missing or unparsable data, only closes the
        /// report.
        /// </summary>
        private void backOnclick()
        {
            GameEntry.FairyGUI.CloseView(UIView.CourseReport);
            if (openerViewId == UIView.Agreement)
            {
                GameEntry.FairyGUI.OpenWindow(openerViewId);
            }
         
        }
    }

}
