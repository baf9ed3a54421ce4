using FairyGUI;

namespace melnera
{
    public partial class HorizontalAgreeViewController : ViewControllerBase
    {
        GButton ui_BtnBcak;
        private string strValue;
        Controller valueCtl;
        private int openName;
        private int index;
        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            strValue = userData.ToString();
            ui_BtnBcak = View.GetChild("backbtn").asButton;
            valueCtl = View.GetController("contentCtr");
            setValue();
        }

        void setValue()
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                string[] strValues = strValue.Split(',');
                if (strValues != null && strValues.Length > 1)
                {
                    int.TryParse(strValues[0], out openName);
                    int.TryParse(strValues[1], out index);
                    valueCtl.SetSelectedIndex(index);
                }
            }
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            ui_BtnBcak.onClick.Add(backOnclick);
        }
        protected override void RemoveEventListener()
        {
            ui_BtnBcak.onClick.Remove(backOnclick);
        }

        //返回
        void backOnclick()
        {
            GameEntry.FairyGUI.CloseView(UIView.HorizontalAgree, true);
            if (!GameEntry.FairyGUI.HasViewController(openName))
            {
                // 窗口要用窗口参数打开
                if (GameEntry.DataTable.GetDataTable<DRUIView>().GetDataRow(openName).IsWindow)
                {
                    GameEntry.FairyGUI.OpenWindow(openName);
                }
                else
                {
                    GameEntry.FairyGUI.OpenView(openName, null, true);
                }
            }
        }

    }
}
