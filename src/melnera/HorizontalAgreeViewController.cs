/*
 * Shows a document page chosen by the string it is opened with, in the form
 * "openerViewId,pageIndex". On back, it closes itself and then reopens the opening view if that
 * view is gone. The opening view is reopened as a window or as a plain view, as its DRUIView row
 * says.
 */
using FairyGUI;

namespace melnera
{
    public partial class HorizontalAgreeViewController : ViewControllerBase
    {
        GButton ui_BtnBack;
        /// <summary>
        /// Raw open parameter, kept until setValue splits it.
        /// </summary>
        private string strValue;
        Controller valueCtl;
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

        void setValue()
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                // For example, "5,1" gives openerViewId 5 and content page 1. A string with no
                // comma leaves the controller on its default page and openerViewId at 0.
                string[] strValues = strValue.Split(',');
                if (strValues != null && strValues.Length > 1)
                {
                    // A part that fails to parse leaves the field at 0.
                    int.TryParse(strValues[0], out openerViewId);
                    int.TryParse(strValues[1], out index);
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

        //返回
        void backOnclick()
        {
            // This view is closed before the check, so the lookup below sees the opener's own
            // state and not this view's.
            GameEntry.FairyGUI.CloseView(UIView.HorizontalAgree, true);
            if (!GameEntry.FairyGUI.HasViewController(openerViewId))
            {
                // 窗口要用窗口参数打开
                if (GameEntry.DataTable.GetDataTable<DRUIView>().GetDataRow(openerViewId).IsWindow)
                {
                    GameEntry.FairyGUI.OpenWindow(openerViewId);
                }
                else
                {
                    GameEntry.FairyGUI.OpenView(openerViewId, null, true);
                }
            }
        }

    }
}
