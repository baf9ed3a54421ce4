/*
 * Renders medals from m_MedalLst through a virtual list item renderer. Each item's status page and
 * content depend on whether the medal is attached. Attached medals show their title and the date
 * from a millisecond timestamp. Others open the medal tip window on click.
 */
namespace melnera
{
    using FairyGUI;
    using System.Collections.Generic;
    using UtilityModule;

    /// <summary>
    /// 我的奖章
    /// </summary>
    public partial class MedalViewController : ViewControllerBase
    {
        GButton ui_BackBtn;
        GList ui_MedalLst;

        /// <summary>
        /// 勋章列表数据
        /// </summary>
        List<MedalInfo> m_MedalLst;

        public override void OnInit(object userData)
        {
            ui_BackBtn = View.GetChild("BackBtn").asButton;
            ui_MedalLst = View.GetChild("MedalLst").asList;

            ui_MedalLst.itemRenderer = RenderListItem;

            // Starts empty. The renderer indexes it directly, so the list item count must never
            // exceed its size.
            m_MedalLst = new List<MedalInfo>();

            base.OnInit(userData);
        }

        protected override void AddEventListener()
        {
            ui_BackBtn.onClick.Add(OnShowBack);

            base.AddEventListener();
        }

        private void OnShowBack()
        {
            Close();
        }

        private void RenderListItem(int index, GObject obj)
        {
            var medalInfo = m_MedalLst[index];
            var medalItem = obj as GComponent;

            medalItem.icon = UIPackage.GetItemURL("HomePagePackage", medalInfo.icon);
            // Page 1 is the attached look and page 0 the locked one.
            medalItem.GetController("StatusCtr").SetSelectedIndex(medalInfo.attach ? 1 : 0);
            if (medalInfo.attach)
            {
                // A reused item drops the click an earlier locked medal left on it.
                medalItem.onClick.Clear();
                medalItem.text = medalInfo.title;
                var timeTxt = medalItem.GetChild("timeTxt").asTextField;
                // The stored time is in milliseconds and is split into year, month and day
                // template variables.
                var time = DateTimeUtility.ConvertMillisecondsToDateTime(medalInfo.time);
                timeTxt.SetVar("year", time.Year.ToString())
                       .SetVar("month", time.Month.ToString())
                       .SetVar("day", time.Day.ToString())
                       .FlushVars();
            }
            else
            {
                // Set, not Add, replaces the handler, so reusing a virtual list item does not
                // stack clicks.
                medalItem.onClick.Set(() =>
                {
                    // The lambda captures this item's medalInfo, so each click opens the tip for
                    // the medal rendered last into that item.
                    GameEntry.FairyGUI.OpenWindow(UIView.MedalTip, new WindowParams { Params = medalInfo });
                });
            }
        }

        protected override void RemoveEventListener()
        {
            ui_BackBtn.onClick.Remove(OnShowBack);

            base.RemoveEventListener();
        }
    }
}
