/*
 * Shows a paged list of star records for the logged-in student in a window. OnInit binds the list
 * as a virtual list rendered by RenderListItem and asks for the first page; each pull-up release
 * asks for the next one. RequestNextPage posts one page request at a time. RegistRequestStarInfo
 * appends the returned page to the running total and resizes the list, and RenderListItem fills
 * rows from that total. The pull-up footer is held open while a request is out and released when
 * its reply arrives.
 */
using FairyGUI;
using System.Collections.Generic;
using System.Linq;
using UtilityModule;

namespace melnera
{
    public class StarWindowController : WindowControllerBase
    {
        private GGroup m_EmptyGroup;
        private GButton ui_CloseBtn;
        private GList ui_ContentLst;
        /// <summary>
        /// Every record received so far, page after page; list rows index into it.
        /// </summary>
        private List<StarInfo> m_ContentLstSum = new List<StarInfo>();
        /// <summary>
        /// Only the most recent page, sorted newest first.
        /// </summary>
        private List<StarInfo> m_ContentLst;
        private IWebRequestUtility webRequest;
        readonly int pageSize = 3;
        /// <summary>
        /// Page number of the next request; starts at 0 and goes up by one per post.
        /// </summary>
        private int m_currentPage;
        private bool m_requestIng;
        private UIListRefresh m_UIListRefresh;

        private CSStarInfo m_cSStarInfo;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            m_EmptyGroup = View.GetChild("GroupStar").asGroup;
            m_EmptyGroup.visible = false;
            ui_CloseBtn = View.GetChild("CloseBtn").asButton;
            ui_ContentLst = View.GetChild("ContentLst").asList;
            ui_ContentLst.itemRenderer = RenderListItem;
            // In virtual mode rows are created only for the visible area and RenderListItem fills
            // them as they scroll in, so setting numItems alone sets the row count.
            ui_ContentLst.SetVirtual();

            webRequest = GameEntry.webRequest;

            RequestNextPage();
        }
        private void OnPullDownToRefresh()
        {

        }
        protected override void AddEventListener()
        {
            base.AddEventListener();
            ui_ContentLst.scrollPane.onPullUpRelease.Add(OnPullUpToRefresh);
            ui_CloseBtn.onClick.Add(CloseStarBtn);
            webRequest.RegisterWebRequest(WebUrlDefine.StarInfo, RegistRequestStarInfo);
        }
        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            ui_ContentLst.scrollPane.onPullUpRelease.Remove(OnPullUpToRefresh);

            ui_CloseBtn.onClick.Remove(CloseStarBtn);
            webRequest.UnRegisterWebRequest(WebUrlDefine.StarInfo);
        }

        public void CloseStarBtn()
        {
            GameEntry.FairyGUI.CloseWindow(UIView.Star);

        }
        private void OnPullUpToRefresh()
        {
            RequestNextPage();

            m_UIListRefresh = ui_ContentLst.scrollPane.footer as UIListRefresh;
            // Holds the footer open at its full height while the page loads; if a request was
            // already out, its reply releases the footer.
            ui_ContentLst.scrollPane.LockFooter(m_UIListRefresh.sourceHeight);
            m_UIListRefresh.SetIsRefresh(true);
        }
        private void RequestNextPage()
        {

            // Only one request is in flight at a time; the flag is cleared when its reply or
            // failure comes back.
            if (m_requestIng)
            {
                return;
            }
            m_requestIng = true;


            if (m_cSStarInfo == null)
            {
                m_cSStarInfo = new CSStarInfo();
                // The request object is built once; only its page changes between calls.
                m_cSStarInfo.size = pageSize;
                m_cSStarInfo.stuId = GameEntry.DataService.GetDataService<RoleDataService>().loginData.identityId;
            }


            m_cSStarInfo.page = m_currentPage;




            webRequest.PostJson(WebUrlDefine.StarInfo, m_cSStarInfo);


            // Example: posts for pages 0 and 1 leave the counter at 2; a failed reply for page 1
            // brings it back to 1.
            m_currentPage = m_currentPage + 1;
        }
        private void RegistRequestStarInfo(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                SCStarInfo listdata = responseInfo.ToData<SCStarInfo>();
                // Sorting covers this page only; pages are appended one after another and the
                // whole list is not sorted again.
                m_ContentLst = listdata.content.OrderByDescending(x => x.createdTime).ToList();
                if (m_ContentLst.Count != 0)
                {
                    m_EmptyGroup.visible = false;
                    m_ContentLstSum.AddRange(m_ContentLst);
                    ui_ContentLst.numItems = m_ContentLstSum.Count;
                }
                else
                {
                    // An empty page after earlier data leaves the list as it is; the empty group
                    // shows only when nothing has arrived at all.
                    if (m_ContentLstSum.Count == 0)
                    {
                        m_EmptyGroup.visible = true;
                        ui_ContentLst.numItems = 0;
                    }
                }
            }
            else
            {
                // The failed page is asked for again on the next pull.
                m_currentPage = m_currentPage - 1;
            }

            m_requestIng = false;

            // m_UIListRefresh is set only by a pull-up, so the reply to the first request from
            // OnInit skips this step.
            if (m_UIListRefresh != null)
            {
                ui_ContentLst.scrollPane.LockFooter(0);
                m_UIListRefresh.SetIsRefresh(false);
                // Scrolls to the last row, where the newly appended records are.
                ui_ContentLst.ScrollToView(ui_ContentLst.numItems - 1);
            }
        }
        private void RenderListItem(int index, GObject obj)
        {
            var dataSource = m_ContentLstSum[index];

            GComponent item = obj as GComponent;
            GTextField yearTxt = item.GetChild("yearTxt").asTextField;
            GTextField hourTxt = item.GetChild("hourTxt").asTextField;
            GTextField contentTxt = item.GetChild("Content").asTextField;
            GTextField starTxt = item.GetChild("starTxt").asTextField;
            GTextField pointTxt = item.GetChild("pointTxt").asTextField;
            var dateTime = DateTimeUtility.ConvertMillisecondsToDateTime(dataSource.createdTime);


            // Month, day, minute and second are padded to two digits, so 9 becomes "09" and 10
            // stays "10"; the hour is not padded, so 9 o'clock shows as "9".
            yearTxt.SetVar("year", dateTime.Year.ToString())
                        .SetVar("month", dateTime.Month > 9 ? dateTime.Month.ToString() : "0" + dateTime.Month.ToString())
                        .SetVar("day", dateTime.Day > 9 ? dateTime.Day.ToString() : "0" + dateTime.Day.ToString()).FlushVars();
            hourTxt.SetVar("hour", dateTime.Hour.ToString())
                .SetVar("minter", dateTime.Minute > 9 ? dateTime.Minute.ToString() : "0" + dateTime.Minute.ToString())
                .SetVar("second", dateTime.Second > 9 ? dateTime.Second.ToString() : "0" + dateTime.Second.ToString()).FlushVars();
            contentTxt.text = dataSource.content;
            // A record with 5 stars shows "+5".
            starTxt.text = "+" + dataSource.stars;
            pointTxt.visible = false;
        }


    }
}
