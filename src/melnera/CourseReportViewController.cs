using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace melnera
{
    /// <summary>
    /// userData is expected as "openName,index" text, for example "27,1".
    /// </summary>
    public class CourseReportViewController : ViewControllerBase
    {
        private GButton ui_BtnBcak;
        private string strValue;
        private Controller valueCtl;
        private int openName;
        private int index;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            // A null userData throws here.
            strValue = userData.ToString();
            ui_BtnBcak = View.GetChild("backbtn").asButton;
            valueCtl = View.GetController("contentCtr");
            setValue();
        }

        private void setValue()
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                string[] strValueArr = strValue.Split(',');
                // Needs at least two fields; failed parses leave the fields at 0.
                if (strValueArr != null && strValueArr.Length > 1)
                {
                    int.TryParse(strValueArr[0],out openName);
                    int.TryParse(strValueArr[1], out index);
                    valueCtl.SetSelectedIndex(index);
                }
             
            }
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            ui_BtnBcak.onClick.Add(backOnclick);
        }

        /// <summary>
        /// base.RemoveEventListener is not called here, unlike AddEventListener.
        /// </summary>
        protected override void RemoveEventListener()
        {
            ui_BtnBcak.onClick.Remove(backOnclick);
        }

        private void backOnclick()
        {
            GameEntry.FairyGUI.CloseView(25);
            // Only an opener with id 27 is reopened when going back.
            if (openName == 27)
            {
                GameEntry.FairyGUI.OpenWindow(openName);
            }
         
        }
    }

}
