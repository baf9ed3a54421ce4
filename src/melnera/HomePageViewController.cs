/*
 * Runs the student home page. OnInit binds FairyGUI children, requests student info, and then
 * requests either the course list or the review list; the responses arrive through handlers
 * registered in AddEventListener and are mirrored by removals in RemoveEventListener. Student info
 * fills the header: masked phone or nickname, avatar, medal and star counts, and the review badge.
 * Course responses become CourseInfo rows, split into today's lessons that have not ended, today's
 * lessons that have ended, and lessons on other days, with placeholder rows (courseId -2, -1 or 0)
 * when a section is empty. If the first of today's lessons is in progress, a class tip panel shows
 * a countdown driven by the server-time callback, and its Start button fetches course details
 * before opening the next view.
 */
using System;
using UnityEngine;
using FairyGUI;
using GameFramework.WebRequest;
using UtilityModule;
using Newtonsoft.Json;
using GameFramework;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace melnera
{
    public class HomePageViewController : ViewControllerBase
    {
        /// <summary>
        /// The values match m_ReviewCtr page indexes: OnReviewChange casts the selected index
        /// straight to this enum, so 0 is the course tab and 1 is the review tab.
        /// </summary>
        private enum CourseLstType
        {
            CourseLst,
            ReviewLst
        }

        private UIHead ui_Head;
        private GTextField ui_PhoneNum;
        private GTextField ui_IdentityId;
        private UITopItem ui_MedalItem;
        private UITopItem ui_StarItem;

        private UICourseItem ui_CourseItem;

        private GList ui_CourseLst;
        private GList  ui_ReviewCourseLst;

        private GList ui_TodayCourseLst;

        private GButton ui_SetBtn;

        private Controller m_ReviewCtr;

        private Controller controllerShow;

        private GButton ui_SignUpBtn;

        private GButton ui_ReviewBtn;

        private RoleDataService m_RoleDataService;

        IWebRequestUtility webRequest;
        StudentData m_StudentData;

        private CourseLstType m_CourseLstType;

        /// <summary>
        /// Rows bound to ui_CourseLst: today's section first, then the other-day section, as built
        /// by UpdateCourseView or NoWeekCourse.
        /// </summary>
        private List<CourseInfo> m_CourseInfoLst;

        /// <summary>
        /// Set by setCourseValue to the same list as m_CourseInfoLst; the paging methods compare
        /// ui_CourseLst.numItems against its count.
        /// </summary>
        private List<CourseInfo> m_CurrCourseInfoLst;

        private List<CourseInfo> m_ReviewCourseLst;

        private List<CourseData> m_CourseDataLst;

        private List<ReviewCourseData> m_ReviewCourseDataLst;

        /// <summary>
        /// Today's lessons whose end time has not passed; element 0 drives ClassTips and the
        /// countdown in OnServiceTimeRequest.
        /// </summary>
        private List<CourseInfo> courseInfoNowList;
        /// <summary>
        /// Today's lessons that have already ended; only its count is read, to choose placeholder
        /// courseId -1 instead of -2.
        /// </summary>
        private List<CourseInfo> courseInfoNowListState;

        private Controller m_CourseStatus;

        private GTextField ui_reviewCount;

        private long currTime;

        private string toStringTime;

        private bool isCourse;
        private bool isRecourse;
        private GTextField ui_coursevalue;
        private DateTime NowDateTime;
        private DateTime dateTimeNow;
        private Controller classTipsStatus;
        public GTextField classTipTime;
        private GButton ui_BtnIgnore;
        private GButton ui_BtnStart;
        /// <summary>
        /// Seconds added to TimeDiff by OnTimeRepeat; it is post-incremented, so the first call
        /// adds 1, the second adds 2, and so on.
        /// </summary>
        private int m_ReFreshTime = 1;
        private string TimeDiff = string.Empty;
        private GTextField courseName;
        /// <summary>
        /// Set by ClassTips from the first today lesson and sent with the CourseDetails request by
        /// BeginClassBtnClick.
        /// </summary>
        private int lessonId;
        private DateTime cutoffTime;
        public bool isStartClicked = false;
        public bool isInClassTime = false;
        private bool isToday;
        /// <summary>
        /// Scroll position recorded after each paged load; OnCourseToRefresh ignores scrolling that
        /// sits before it, and setCourseValue resets it to 0.
        /// </summary>
        private float currCourseLocation;
        private float currReviewLocation;

        /// <summary>
        /// Filled from the student info reviewCount string or from the review list's readCount,
        /// then shown on the badge and passed to setBgImage on each review row.
        /// </summary>
        private int reviewCount;
        private int reCount;
        /// <summary>
        /// 1 for the empty course state and 2 for the empty review state, as set by setNoCourse;
        /// OnSignUpBtnClick branches on it and does nothing for any other value.
        /// </summary>
        private int sessionType;
        /// <summary>
        /// Replaced by each successful CourseDetails response once isStartClicked is set.
        /// </summary>
        private CourseDetailsData courseData = new CourseDetailsData();

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            ui_Head = View.GetChild("Head") as UIHead;
            ui_PhoneNum = View.GetChild("PhoneNum").asTextField;
            ui_IdentityId = View.GetChild("IdentityId").asTextField;
            ui_coursevalue = View.GetChild("courseValue").asTextField;

            ui_MedalItem = View.GetChild("MedalItem") as UITopItem;
            ui_StarItem = View.GetChild("StarItem") as UITopItem;

            ui_CourseItem = View.GetChild("CourseItem") as UICourseItem;

            ui_CourseLst = View.GetChild("CourseLst").asList;
            // Virtual lists reuse item objects and call the itemRenderer only for visible indexes,
            // so numItems must be kept equal to the backing list's count.
            ui_CourseLst.itemRenderer = OnRenderListItem;
            ui_CourseLst.SetVirtual();

            ui_ReviewCourseLst = View.GetChild("ReviewCourseLst").asList;
            ui_ReviewCourseLst.itemRenderer = OnRenderReviewListItem;
            ui_ReviewCourseLst.SetVirtual();

            classTipsStatus = View.GetController("classTipsCon");

            GComponent classTips = View.GetChild("classTips").asCom;
            courseName = classTips.GetChild("CourseName").asTextField;
            classTipTime = classTips.GetChild("Date").asTextField;
            ui_BtnIgnore = classTips.GetChild("BtnIngore").asButton;
            ui_BtnStart = classTips.GetChild("BtnStart").asButton;

            ui_SetBtn = View.GetChild("SetBtn").asButton;

            m_ReviewCtr = View.GetController("ReviewCtr");

            m_CourseStatus = View.GetController("CourseStaus");
            // The status starts on index 1, the list page; setNoCourse switches it to 0 when a
            // response turns out to be empty.
            m_CourseStatus.SetSelectedIndex(1);

            ui_SignUpBtn = View.GetChild("SignUpBtn").asButton;
            ui_ReviewBtn = View.GetChild("ReviewBtn").asButton;
            controllerShow = ui_ReviewBtn.asCom.GetController("show");

            ui_reviewCount = ui_ReviewBtn.GetChild("reviewText").asTextField;

            m_RoleDataService = GameEntry.DataService.GetDataService<RoleDataService>();
            webRequest = GameEntry.webRequest;
            webRequest.Get(WebUrlDefine.StudentInfo, UtilityExtension.Pack(m_RoleDataService.loginData.identityId));

            m_CourseInfoLst = new List<CourseInfo>();
            m_ReviewCourseLst = new List<CourseInfo>();
            courseInfoNowList = new List<CourseInfo>();
            courseInfoNowListState = new List<CourseInfo>();

            // The course tab is the default until a tab index from userData or a tab change says
            // otherwise.
            m_CourseLstType = CourseLstType.CourseLst;

            // userData must be a boxed int: 0 opens the course tab and 1 opens the review tab; any
            // other int only sets the controller and requests nothing.
            if (userData != null)
            {
                onOpenCourseOrReview((int)userData);
            }
            else
            {
                RequestCourseLst();
            }
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            // OnServiceTimeRequest receives each server time update and uses it to refresh the
            // class tip countdown.
            GameEntry.webRequest.RegisterDateTime(OnServiceTimeRequest);

            ui_MedalItem.onClick.Add(OnMedalItemClick);
            ui_StarItem.onClick.Add(OnStarItemClick);
            m_ReviewCtr.onChanged.Add(OnReviewChange);

            ui_CourseLst.onClickItem.Add(OnLstItemClick);

            ui_SetBtn.onClick.Add(OnSetBtnClick);

            ui_SignUpBtn.onClick.Add(OnSignUpBtnClick);

            // This inline lambda cannot be removed by reference, so RemoveEventListener clears the
            // Ignore button's whole onClick list instead.
            ui_BtnIgnore.onClick.Add(() => {
                classTipsStatus.selectedIndex = 0;
            });

            ui_BtnStart.onClick.Add(BeginClassBtnClick);

            webRequest.RegisterWebRequest(WebUrlDefine.StudentInfo, RegistRequestStuInfo);

            // Course and review responses share one handler, which tells them apart by responseId.
            webRequest.RegisterWebRequest(WebUrlDefine.CourseLst, RegistRequestCourseLst);

            webRequest.RegisterWebRequest(WebUrlDefine.ReviewCourseLst, RegistRequestCourseLst);

            // CourseDetails is requested only by the Start button, which sets isStartClicked first, so
            // responses that arrive before any click are ignored.
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.CourseDetails, (bool isSuccess, ResponseInfo responseInfo, string reqId) =>
            {
                if(isStartClicked)
                {
                    if (isSuccess)
                    {
                        courseData = responseInfo.ToData<CourseDetailsData>();
                        // classTime is expected in the form "HH:mm-HH:mm". For example,
                        // "19:00-19:30" splits into [19,0] and [19,30] for the start and end
                        // times; int.Parse throws on any part that is not numeric.
                        string[] timeList = courseData.classTime.Split('-');
                        if (timeList != null && timeList.Length > 1)
                        {
                            courseData.LessionStartTime = DateTimeUtility.GetStartTime(courseData.lessonDate, Array.ConvertAll(timeList[0].Split(':'), int.Parse));
                            courseData.LessionEndTime = DateTimeUtility.GetStartTime(courseData.lessonDate, Array.ConvertAll(timeList[1].Split(':'), int.Parse));
                        }
                        // Element 1 is the int 0 in this array; DownloadImg builds the same array,
                        // and the receiving view reads both elements.
                        object[] userData = { courseData, 0 };
                        // With the DeviceProSwitch setting off, the DevicePro window opens first;
                        // with it on, the welcome view opens directly.
                        bool isPro = GameEntry.Setting.GetBool("DeviceProSwitch");
                        if (!isPro)
                            GameEntry.FairyGUI.OpenWindow(UIView.DevicePro, new WindowParams { Params = userData });
                        else
                            GameEntry.FairyGUI.OpenView(UIView.BeInClassWelCome, userData);
                    }
                }
            });
        }

        private void OnServiceTimeRequest(DateTime dateTime)
        {
            // courseInfoNowList[0] must exist; isInClassTime is only set by ClassTips, which is only
            // called after the today list holds a real lesson.
            if (isInClassTime && !string.IsNullOrEmpty(courseInfoNowList[0].CourseHourTime))
            {
                // Takes the start part of the hour range, for example "19:00" from "19:00-19:30".
                string classStartTime = courseInfoNowList[0].CourseHourTime.Split('-')[0];
                TimeSpan dateTimeSpan = new TimeSpan(dateTime.Ticks);
                // The lesson date comes from the listed lesson itself.
                DateTime classStart = Convert.ToDateTime(courseInfoNowList[0].CourseDateTime + " " + classStartTime);//根据课程 时间
                // DateDiff returns the absolute gap between class start and server time as mm:ss,
                // so a server time of 19:12:05 against a 19:00 start shows "12:05".
                string timeDiff = DateDiff(new TimeSpan(classStart.Ticks), dateTimeSpan);
                // classEnd is parsed from a time of day alone, so it carries the current date;
                // the comparison is therefore a same-day check.
                DateTime classEnd = Convert.ToDateTime(classStartTime);
                // duration is in seconds; 1800 moves a 19:00 start to an end of 19:30.
                classEnd = classEnd.AddSeconds(courseInfoNowList[0].duration);
                TimeSpan timeSpan = new TimeSpan(classEnd.Ticks);
                // Once server time passes the lesson's end, the tip is hidden; until then the
                // label is refreshed with the elapsed time on each server-time tick.
                if (dateTimeSpan > timeSpan)
                {
                    classTipsStatus.selectedIndex = 0;
                }
                else
                {
                    classTipTime.text = timeDiff;
                }
            }
        }

        private void DownloadImg(CourseDetailsData courseData)
        {
            // The download callback acts as the trigger to open the device check window or the
            // welcome view with { courseData, 0 }, following the same DeviceProSwitch rule as the
            // CourseDetails handler.
            GameEntry.webRequest.DownLoadTexture(courseData.teaHeadUrl, (Texture2D texture) =>
            {
                object[] userData = { courseData, 0 };
                bool isPro = GameEntry.Setting.GetBool("DeviceProSwitch");
                Debug.Log("首页检测" + isPro);
                if (!isPro)
                    GameEntry.FairyGUI.OpenWindow(UIView.DevicePro, new WindowParams { Params = userData });
                else
                    GameEntry.FairyGUI.OpenView(UIView.BeInClassWelCome, userData);
            });
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            // Each removal pairs with a registration in AddEventListener; web handlers are removed
            // by URL, so this also drops the inline CourseDetails handler.
            ui_MedalItem.onClick.Remove(OnMedalItemClick);
            ui_StarItem.onClick.Remove(OnStarItemClick);
            m_ReviewCtr.onChanged.Remove(OnReviewChange);

            ui_CourseLst.onClickItem.Remove(OnLstItemClick);

            ui_SetBtn.onClick.Remove(OnSetBtnClick);

            ui_SignUpBtn.onClick.Remove(OnSignUpBtnClick);

            ui_BtnIgnore.onClick.Clear();

            ui_BtnStart.onClick.Remove(BeginClassBtnClick);

            webRequest.UnRegisterWebRequest(WebUrlDefine.StudentInfo);

            webRequest.UnRegisterWebRequest(WebUrlDefine.CourseLst);

            webRequest.UnRegisterWebRequest(WebUrlDefine.ReviewCourseLst);

            webRequest.UnRegisterWebRequest(WebUrlDefine.CourseDetails);
            GameEntry.webRequest.UnRegisterDateTime(OnServiceTimeRequest);
        }

        private void BeginClassBtnClick()
        {
            // The flag is set before the request so that the CourseDetails handler acts on the
            // response.
            isStartClicked = true;
            // stuId and lessonId go out as an anonymous object; lessonId holds whatever the last
            // ClassTips call stored.
            GameEntry.webRequest.Get(WebUrlDefine.CourseDetails, new { stuId = m_RoleDataService.loginData.identityId, lessonId });
        }

        private void OnTimeRepeat(object o)
        {
            if (!string.IsNullOrEmpty(TimeDiff))
            {
                // TimeDiff must parse as a time; the shown clock is TimeDiff plus 1, then 2, then
                // 3 seconds on successive calls, because m_ReFreshTime grows by one each time.
                DateTime tickTime = Convert.ToDateTime(TimeDiff);//截取时间
                tickTime = tickTime.AddSeconds(m_ReFreshTime++);
                if(DateTime.Compare(tickTime, cutoffTime) > 0)
                {
                    classTipsStatus.selectedIndex = 0;
                }
                else
                {
                    // "{0:T}" is the long time pattern of the current culture.
                    classTipTime.text = string.Format("{0:T}", tickTime);
                }
            }
            
        }

        

        private void RefreshUI()
        {
            //头像昵称

            string phoneNumStr = string.Empty;
            if (!string.IsNullOrEmpty(m_RoleDataService.loginData.mobileNumber))
            {
                // Digits 4 to 7, at indexes 3 to 6, are masked, so "13812345678" becomes
                // "138****5678"; a shorter string masks only the positions it has.
                char[] charNumArr = m_RoleDataService.loginData.mobileNumber.ToCharArray();
                for (int i = 0; i < charNumArr.Length; i++)
                {
                    if (i == 3 || i == 4 || i == 5 || i == 6)
                        charNumArr[i] = '*';
                }

                phoneNumStr = new string(charNumArr);
            }

            // The masked number is shown even before student data arrives; a non-empty nickname
            // replaces it below.
            ui_PhoneNum.text = phoneNumStr;

            if (m_StudentData == null)
                return;

            if (!string.IsNullOrEmpty(m_StudentData.nickName))
            {
                ui_PhoneNum.text = m_StudentData.nickName;
            }
            // Only a null URL falls back to the bundled default head; an empty string is still
            // passed to SetHead.
            if (m_StudentData.headImgUrl != null)
            {
                ui_Head.SetHead(m_StudentData.headImgUrl);
            }
            else
            {
                ui_Head.setLocalHead("CommonPackage", "newhead");
            }
            ui_IdentityId.text = "ID:" + m_RoleDataService.loginData.identityId;

            ui_MedalItem.ShowValue(m_StudentData.medalCount == 0 ? "0" : m_StudentData.medalCount.ToString());
            ui_StarItem.ShowValue(m_StudentData.stars == 0 ? "0" : m_StudentData.stars.ToString());

            // An empty reviewCount keeps the previous count; a non-numeric one makes int.Parse
            // throw.
            if (!string.IsNullOrEmpty(m_StudentData.reviewCount))
            {
                reviewCount = int.Parse(m_StudentData.reviewCount);
            }
            setReviewCount(reviewCount);

        }

        private void RegistRequestStuInfo(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                m_StudentData = responseInfo.ToData<StudentData>();
                // The student data is also stored in RoleDataService, so other screens can read it
                // without another request.
                m_RoleDataService.SetStudentData(m_StudentData);
                RefreshUI();
            }
        }

        private void RegistRequestCourseLst(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                // The payload is first checked for the status codes "1" and "2"; any other value
                // is parsed as list data below.
                string resultCode = responseInfo.data.ToString();
                if ("1".Equals(resultCode))
                {
                    // With code "1" the badge is refreshed from the cached reviewCount, but only
                    // after student info has arrived.
                    if (m_StudentData != null)
                    {
                        setReviewCount(reviewCount);
                    }
                    NoWeekCourse();
                    return;
                }
                if ("2".Equals(resultCode))
                {
                    // Code "2" clears the badge and shows the empty course state, where the
                    // sign-up button is hidden.
                    setReviewCount(0);
                    setNoCourse(CourseLstType.CourseLst);
                    return;
                }

                if (WebUrlDefine.CourseLst.Equals(responseId))
                {
                    m_CourseLstType = CourseLstType.CourseLst;
                    m_CourseDataLst = responseInfo.ToData<List<CourseData>>();
                    // The sort key is date text plus start time text, so the order is
                    // chronological only when both have a fixed width; for example, "9:00" would
                    // sort after "10:00".
                    m_CourseDataLst = m_CourseDataLst.OrderBy(o => o.createdTime + " " + o.classTime.Split('-')[0]).ToList();
                }

                else if (WebUrlDefine.ReviewCourseLst.Equals(responseId))
                {
                    m_CourseLstType = CourseLstType.ReviewLst;
                    newReviewCourseData dataNew = responseInfo.ToData<newReviewCourseData>();
                    m_ReviewCourseDataLst = dataNew.list;
                    // readCount replaces the count taken from student info, so the badge follows
                    // the latest review response.
                    reviewCount = dataNew.readCount;
                    setReviewCount(reviewCount);
                    m_ReviewCourseDataLst = m_ReviewCourseDataLst.OrderBy(o => o.createdTime + " " + o.classTime.Split('-')[0]).ToList();
                }
                UpdateCourseView(m_CourseLstType);
            }
        }

        private void setReviewCount(int value)
        {
            // The badge is shown only for a positive count.
            if (value > 0)
            {
                controllerShow.selectedIndex = 1;
            }
            else
            {
                controllerShow.selectedIndex = 0;
            }
            // Counts above 9 are capped in the text: 12 shows "9+", while 5 shows "5".
            if (value > 9)
            {
                ui_reviewCount.text = "9+";
            }
            else
            {
                ui_reviewCount.text = value.ToString();
            }
        }

        /// <summary>
        /// The empty state for courses hides the sign-up button and sets sessionType 1. For reviews
        /// it shows a button that leads back to the course tab and sets sessionType 2.
        /// OnSignUpBtnClick acts on sessionType.
        /// </summary>
        private void setNoCourse(CourseLstType type)
        {
            m_CourseStatus.SetSelectedIndex(0);
            switch (type)
            {
                case CourseLstType.CourseLst:
                    ui_SignUpBtn.visible = false;
                    sessionType = 1;
                    ui_coursevalue.text = GameEntry.Localization.GetString(StringId.RegisterSessionValue);
                    ui_SignUpBtn.text = GameEntry.Localization.GetString(StringId.RegisterSession);

                    break;
                case CourseLstType.ReviewLst:
                    sessionType = 2;
                    ui_SignUpBtn.visible = true;
                    ui_coursevalue.text = GameEntry.Localization.GetString(StringId.NowSessionValue);
                    ui_SignUpBtn.text = GameEntry.Localization.GetString(StringId.NowSession);
                    break;
            }

        }

        private void OnMedalItemClick()
        {
            // The same UI sound id is used by the star click; the message key is passed to
            // ShowMessage as it is.
            GameEntry.Sound.PlaySound(20200003, "UISound", false, null, null);
            GameEntry.FairyGUI.ShowMessage("CheckXunzhang");
        }

        private void OnStarItemClick()
        {
            GameEntry.Sound.PlaySound(20200003, "UISound", false, null, null);
            GameEntry.FairyGUI.OpenWindow(UIView.Star);
        }

        private void onOpenCourseOrReview(int type)
        {
            // In FairyGUI, SetSelectedIndex changes the page without raising onChanged, so the
            // matching request is made here explicitly.
            m_ReviewCtr.SetSelectedIndex(type);
            if (type == 0)
            {
                // int.Parse requires a numeric reviewCount whenever student data is present.
                if (m_StudentData != null && int.Parse(m_StudentData.reviewCount) > 0)
                {
                    setReviewCount(reviewCount);
                }
                else
                {
                    controllerShow.selectedIndex = 0;
                }

                RequestCourseLst();
                return;
            }
            if (type == 1)
            {
                RequestReviewCourseLst();
                // The badge is hidden while the review tab is open.
                controllerShow.selectedIndex = 0;
            }
        }


        private void OnReviewChange()
        {
            int pageIndex = m_ReviewCtr.selectedIndex;
            // The raw page index is cast to the enum; an index above 1 matches no case and
            // requests nothing.
            m_CourseLstType = (CourseLstType)pageIndex;
            switch (m_CourseLstType)
            {
                case CourseLstType.CourseLst:
                    RequestCourseLst();
                    break;
                case CourseLstType.ReviewLst:
                    RequestReviewCourseLst();
                    controllerShow.selectedIndex = 0;
                    break;
            }
        }

        private void RequestCourseLst()
        {
            // Opening the course tab also refreshes student info, so the header and badge are
            // updated together with the list.
            webRequest.Get(WebUrlDefine.StudentInfo, UtilityExtension.Pack(m_RoleDataService.loginData.identityId));
            webRequest.Get(WebUrlDefine.CourseLst, UtilityExtension.Pack(m_RoleDataService.loginData.identityId));
            // Both requests are marked through SignLoading with the same argument, and the review
            // request uses it as well.
            GameEntry.webRequest.SignLoading(WebUrlDefine.StudentInfo, 8);
            GameEntry.webRequest.SignLoading(WebUrlDefine.CourseLst, 8);
        }

        //复习课
        private void RequestReviewCourseLst()
        {
            webRequest.Get(WebUrlDefine.ReviewCourseLst, UtilityExtension.Pack(m_RoleDataService.loginData.identityId));
            GameEntry.webRequest.SignLoading(WebUrlDefine.ReviewCourseLst, 8);
        }

        /// <summary>
        /// Builds the list shown for result code "1": a today placeholder (courseId -2) followed by
        /// a week placeholder (courseId 0).
        /// </summary>
        private void NoWeekCourse()
        {
            courseInfoNowList.Clear();
            m_CourseInfoLst.Clear();

            CourseInfo courseTD = new CourseInfo();
            courseTD.valueTitle = GameEntry.Localization.GetString(StringId.DTodayCourse);
            courseTD.courseId = -2;

            courseInfoNowList.Add(courseTD);

            CourseInfo courseInfo = new CourseInfo();
            courseInfo.valueTitle = GameEntry.Localization.GetString(StringId.DWeekCourse);
            courseInfo.courseId = 0;

            m_CourseInfoLst.Add(courseInfo);
            m_CourseInfoLst = courseInfoNowList.Concat(m_CourseInfoLst).ToList();
            // The concatenated list always holds exactly 2 rows here, so index 1 is selected and
            // dragging is switched off.
            m_CourseStatus.SetSelectedIndex(m_CourseInfoLst.Count == 0 ? 0 : 1);


            ui_CourseLst.numItems = m_CourseInfoLst.Count;
            // Dragging is turned off for three items or fewer, which fit without scrolling;
            // setCourseValue and setReviewValue use the same threshold.
            if(m_CourseInfoLst.Count <= 3)
            {
                ui_CourseLst.scrollPane.touchEffect = false;
            }
            else
            {
                ui_CourseLst.scrollPane.touchEffect = true;
            }
        }

        private void UpdateCourseView(CourseLstType type)
        {
            // Today's date string comes from server time, not the device clock, and must match the
            // format of createdTime exactly for the equality test below.
            long longCurrTime = DateTimeUtility.ConvertDateTimeToMilliseconds(GameEntry.webRequest.GetDateTime());
            toStringTime = CommonUtility.setTimeFormat(longCurrTime, CommonUtility.TimeType.DATAYEAR);
            switch (type)
            {
                case CourseLstType.CourseLst:
                    courseInfoNowList.Clear();
                    m_CourseInfoLst.Clear();
                    courseInfoNowListState.Clear();
                    for (int i = 0; i < m_CourseDataLst.Count; i++)
                    {
                        CourseData courseData = m_CourseDataLst[i];
                        CourseInfo courseInfo = new CourseInfo();
                        courseInfo.Id = courseData.id;
                        courseInfo.lessonId = courseData.lessonId;

                        courseInfo.courseId = courseData.courseId;
                        courseInfo.LearnTarget = courseData.learnTarget;
                        courseInfo.CourseNo = courseData.sort;
                        courseInfo.level = courseData.level;
                        courseInfo.lessonName = courseData.lessonName;

                        courseInfo.CoverIcon = courseData.coverImg;
                        courseInfo.HeadUrl = courseData.headUrl;
                        courseInfo.TeacherName = courseData.teacherName;
                        courseInfo.TeacherAge = courseData.teachingAge;
                        courseInfo.CourseDateTime = courseData.createdTime;
                        courseInfo.CourseHourTime = courseData.classTime;
                        courseInfo.CourseName = courseData.lessonName;
                        courseInfo.lessonType = courseData.lessonType;

                        courseInfo.LessonTitle = courseData.title;
                        courseInfo.duration = courseData.duration;
                        courseInfo.valueTitle = "";

                        // createdTime must be a hyphen-separated year-month-day; a value of 1
                        // marks the lesson as tomorrow.
                        int dayValue = getDayDifference(courseInfo.CourseDateTime, toStringTime);
                        if (courseInfo.CourseDateTime.Equals(toStringTime))
                        {
                            // Rows without a class time are skipped in both branches, so every row
                            // that is kept has an hour range that ClassTips can split.
                            if (string.IsNullOrEmpty(courseInfo.CourseHourTime))
                            {
                                continue;
                            }
                            else
                            {
                                courseInfo.valueData = "Today";
                                string[] timeList = courseInfo.CourseHourTime.Split('-');
                                // A negative result means the server time of day is before the
                                // lesson's end, so upcoming and ongoing lessons stay in the today
                                // section.
                                int value = diffTimeList(timeList, courseInfo.duration);
                                if (value < 0)
                                {
                                    courseInfoNowList.Add(courseInfo);
                                    courseInfo.valueTitle = "";
                                }
                                else
                                {
                                    courseInfoNowListState.Add(courseInfo);
                                }

                            }

                        }
                        else
                        {
                            if(dayValue == 1)
                            {
                                courseInfo.valueData = "Tomorrow";
                            }
                            else
                            {
                                courseInfo.valueData = string.Empty;
                            }
                            if (string.IsNullOrEmpty(courseInfo.CourseHourTime))
                            {
                                continue;
                            }
                            else
                            {
                                string[] timeList = courseInfo.CourseHourTime.Split('-');
                                m_CourseInfoLst.Add(courseInfo);
                            }
                            

                        }

                    }
                    // Only a row built from a server lesson with a positive Id gets the class tip
                    // check and the today section title on its first row.
                    if (courseInfoNowList.Count > 0 && courseInfoNowList[0].Id > 0)
                    {
                        var firstCourse = courseInfoNowList[0];
                        ClassTips(courseInfoNowList[0]);
                        firstCourse.valueTitle = GameEntry.Localization.GetString(StringId.DTodayCourse);
                        courseInfoNowList[0] = firstCourse;
                    }
                    else if (courseInfoNowList.Count == 0)
                    {

                        // The placeholder uses -1 when every lesson today has ended and -2 when
                        // there are no lessons today.
                        CourseInfo courseTD = new CourseInfo();
                        if (courseInfoNowListState.Count > 0)
                        {
                            courseTD.courseId = -1;
                        }
                        else
                        {
                            courseTD.courseId = -2;
                        }
                        courseTD.valueTitle = GameEntry.Localization.GetString(StringId.DTodayCourse);
                        courseInfoNowList.Add(courseTD);
                    }
                    // Example: lessons today at 09:00 (ended) and 20:00, plus one tomorrow, give
                    // today [20:00] and week [tomorrow], which become [20:00 with today title,
                    // tomorrow with week title].
                    if (m_CourseInfoLst.Count > 0 && m_CourseInfoLst[0].Id > 0)
                    {
                        var firstCourse = m_CourseInfoLst[0];
                        firstCourse.valueTitle = GameEntry.Localization.GetString(StringId.DWeekCourse);
                        m_CourseInfoLst[0] = firstCourse;
                    }
                    else if (m_CourseInfoLst.Count == 0)
                    {
                        CourseInfo courseInfo = new CourseInfo();
                        courseInfo.valueTitle = GameEntry.Localization.GetString(StringId.DWeekCourse);
                        courseInfo.courseId = 0;
                        m_CourseInfoLst.Add(courseInfo);
                    }

                    // OrderBy is stable, and the input was already sorted by date plus start time,
                    // so lessons on the same date keep their start-time order.
                    m_CourseInfoLst = m_CourseInfoLst.OrderBy(u => u.CourseDateTime).ToList();
                    m_CourseInfoLst = courseInfoNowList.Concat(m_CourseInfoLst).ToList();
                    // The status uses the raw response count, so a non-empty response still shows
                    // the list even when every row is a placeholder.
                    m_CourseStatus.SetSelectedIndex(m_CourseDataLst.Count == 0 ? 0 : 1);

                    setCourseValue();
                    break;
                case CourseLstType.ReviewLst:
                    m_ReviewCourseLst.Clear();
                    for (int i = 0; i < m_ReviewCourseDataLst.Count; i++)
                    {
                        ReviewCourseData courseData = m_ReviewCourseDataLst[i];
                        CourseInfo courseInfo = new CourseInfo();

                        courseInfo.lessonId = courseData.lessonId;
                        courseInfo.courseId = courseData.courseId;
                        courseInfo.LearnTarget = courseData.learnTarget;
                        courseInfo.CourseNo = courseData.sort;
                        courseInfo.level = courseData.level;
                        courseInfo.CoverIcon = courseData.coverImg;
                        courseInfo.HeadUrl = courseData.headUrl;
                        courseInfo.TeacherName = courseData.teacherName;
                        courseInfo.TeacherAge = courseData.teachingAge;
                        courseInfo.CourseDateTime = courseData.createdTime;
                        courseInfo.CourseHourTime = courseData.classTime;
                        courseInfo.CourseName = courseData.lessonName;

                        courseInfo.LessonTitle = courseData.title;

                        courseInfo.lessonType = courseData.lessonType;
                        courseInfo.todayStar = courseData.rank;
                        courseInfo.duration = courseData.duration;
                        courseInfo.isRead = courseData.isRead;
                        m_ReviewCourseLst.Add(courseInfo);

                    }
                    m_CourseStatus.SetSelectedIndex(m_ReviewCourseLst.Count == 0 ? 0 : 1);

                    if (m_ReviewCourseLst.Count > 0)
                    {

                        // Descending string order by date puts the newest review first; the first
                        // row gets the month title in setReviewValue.
                        m_ReviewCourseLst = m_ReviewCourseLst.OrderByDescending(u => u.CourseDateTime).ToList();
                    }

                    setReviewValue();
                    break;


            }
        }

        private void OnPullUpToRefresh_Review()
        {
            // The count still missing is captured before the timer fires: with 10 reviews and 4
            // shown, the next call adds 4, and the call after that adds 2.
            int num = m_ReviewCourseLst.Count - ui_ReviewCourseLst.numItems;//每次剩余
            if (num <= 0)
            {
                return;
            }
            // The one-shot timer waits 1 second, then grows the list and scrolls to its new last
            // item.
            Timers.inst.Add(1f, 1, (object param) => {
                if (num > 3)
                {
                    ui_ReviewCourseLst.numItems += 4;//加载item数量
                }
                else
                {
                    ui_ReviewCourseLst.numItems += num;//加载item数量
                }

                ui_ReviewCourseLst.ScrollToView(ui_ReviewCourseLst.numItems - 1);
            });
        }

        private void OnPullUpToRefresh_Course()
        {

            // Same stepping as the review version, measured against m_CurrCourseInfoLst.
            int num = m_CurrCourseInfoLst.Count - ui_CourseLst.numItems;//每次剩余
            if (num <= 0)
            {
                return;
            }
            Timers.inst.Add(1f, 1, (object param) => {
                if (num > 3)
                {
                    ui_CourseLst.numItems += 4;//加载item数量
                }
                else
                {
                    ui_CourseLst.numItems += num;//加载item数量
                }

                ui_CourseLst.ScrollToView(ui_CourseLst.numItems - 1);
            });
        }

        #region ----------课程上翻----------
        private void OnCourseToRefresh()
        {

            // The call returns when the list sits at its left edge, has been scrolled back before
            // the last loaded position, or already shows every row.
            if (ui_CourseLst.scrollPane.scrollingPosX == 0 || ui_CourseLst.scrollPane.scrollingPosX < currCourseLocation || ui_CourseLst.numItems >= m_CurrCourseInfoLst.Count)
            {
                return;
            }
            GameEntry.FairyGUI.GetView<LoadingViewController>(UIView.Loading).ShowSimulatedLoading(1);

            int num = m_CurrCourseInfoLst.Count - ui_CourseLst.numItems;//每次剩余
            // n counts whole batches of 4 and m the remainder: 6 missing rows give +4 now (n = 1),
            // then 2 missing rows give +2 (n = 0, m = 2).
            int n = num / 4;
            int m = num % 4;

            Timers.inst.Add(1f, 1, (object param) => {
                if (n >= 1)
                {
                    ui_CourseLst.numItems += 4;//加载item数量
                }
                else if (n < 1 && m > 0)
                {
                    ui_CourseLst.numItems += m;//加载item数量
                }

                ui_CourseLst.ScrollToView(ui_CourseLst.numItems - 1);
                // Recording posX after each load keeps small back-and-forth scrolls from
                // triggering another batch.
                currCourseLocation = ui_CourseLst.scrollPane.posX;
            });
        }
        #endregion


        #region ----------复习课上翻----------
        private void OnReviewToRefresh()
        {

            // Same guards as OnCourseToRefresh, using the review list and currReviewLocation.
            if (ui_ReviewCourseLst.scrollPane.scrollingPosX == 0 || ui_ReviewCourseLst.scrollPane.scrollingPosX < currReviewLocation || ui_ReviewCourseLst.numItems >= m_ReviewCourseLst.Count)
            {
                return;
            }
            GameEntry.FairyGUI.GetView<LoadingViewController>(UIView.Loading).ShowSimulatedLoading(1);
            int num = m_ReviewCourseLst.Count - ui_ReviewCourseLst.numItems;//每次剩余
            int n = num / 4;
            int m = num % 4;
            Timers.inst.Add(1f, 1, (object param) => {
                if (n >= 1)
                {
                    ui_ReviewCourseLst.numItems += 4;//加载item数量
                }
                else if (n < 1 && m > 0)
                {
                    ui_ReviewCourseLst.numItems += m;//加载item数量
                }
                ui_ReviewCourseLst.ScrollToView(ui_ReviewCourseLst.numItems - 1);
                currReviewLocation = ui_ReviewCourseLst.scrollPane.posX;
            });
        }
        #endregion


        private void setCourseValue()
        {
            currCourseLocation = 0;

            // All rows are shown at once; m_CurrCourseInfoLst is pointed at the same list for the
            // paging checks.
            ui_CourseLst.numItems = m_CourseInfoLst.Count;
            m_CurrCourseInfoLst = m_CourseInfoLst;

            if (m_CourseInfoLst.Count <= 3)
            {
                ui_CourseLst.scrollPane.touchEffect = false;
            }
            else
            {
                ui_CourseLst.scrollPane.touchEffect = true;
            }
        }

        private void setReviewValue()
        {
            currReviewLocation = 0;
            // The month title goes only on a first row that has a positive CourseNo.
            if (m_ReviewCourseLst.Count > 0 && m_ReviewCourseLst[0].CourseNo > 0)
            {
                var firstCourse = m_ReviewCourseLst[0];
                firstCourse.valueTitle = GameEntry.Localization.GetString(StringId.MonthResourse);
                m_ReviewCourseLst[0] = firstCourse;
            }
            ui_ReviewCourseLst.numItems = m_ReviewCourseLst.Count;
            if (m_ReviewCourseLst.Count > 3)
            {
                ui_ReviewCourseLst.scrollPane.touchEffect = true;
            }
            else
            {
                ui_ReviewCourseLst.scrollPane.touchEffect = false;
            }

            // An empty review list switches to the empty state with a button that leads back to
            // the course tab.
            if (m_ReviewCourseLst.Count <= 0)
            {
                setNoCourse(CourseLstType.ReviewLst);
            }
        }

        /// <summary>
        /// Returns -1, 0 or 1 from TimeSpan.CompareTo, comparing the server time of day with start
        /// plus duration; "19:00" with 1800 seconds ends at 19:30, so 19:10 gives -1. A range
        /// without '-' returns 0, so the lesson counts as ended.
        /// </summary>
        private int diffTimeList(string[] arrTime, int duration)
        {
            int timeValue = 0;
            if (arrTime != null && arrTime.Length > 1)
            {
                TimeSpan classStart = DateTime.Parse(arrTime[0]).TimeOfDay;
                // The duration in seconds is turned into an hour-minute-second string and parsed
                // back to a TimeSpan, so it must fit within a time of day.
                TimeSpan classEnd = DateTime.Parse(DateTimeUtility.ConvertToHourMinuteSecond(duration)).TimeOfDay;
                TimeSpan classEndSpan = classStart + classEnd;
                TimeSpan nowDate = GameEntry.webRequest.GetDateTime().TimeOfDay;
                timeValue = nowDate.CompareTo(classEndSpan);
            }

            return timeValue;
        }

        #region --------substring---------
        /// <summary>
        /// Returns the whole-day difference of two hyphenated dates (time1 minus time2), for
        /// example 1 when time1 is the day after time2. An empty time2 returns 0, and a part that
        /// fails TryParse becomes 0, which the DateTime constructor rejects.
        /// </summary>
        private int getDayDifference(string time1, string time2)
        {
            TimeSpan ts;
            string[] time1Date = time1.Split('-');
            int.TryParse(time1Date[0], out int yearDate);
            int.TryParse(time1Date[1], out int monthDate);
            int.TryParse(time1Date[2], out int dayDate);

            if (!string.IsNullOrEmpty(time2))
            {
                string[] time2Date = time2.Split('-');
                int.TryParse(time2Date[0], out int yearDate2);
                int.TryParse(time2Date[1], out int monthDate2);
                int.TryParse(time2Date[2], out int dayDate2);
                DateTime d1 = new DateTime(yearDate, monthDate, dayDate);
                DateTime d2 = new DateTime(yearDate2, monthDate2, dayDate2);
                ts = d1.Subtract(d2);
                return ts.Days;
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Row index maps straight into m_CourseInfoLst; valueData supplies the "Today", "Tomorrow"
        /// or empty label.
        /// </summary>
        private void OnRenderListItem(int index, GObject obj)
        {
            if (obj is UICourseItem item)
            {
                item.SetIsWeek(true);
                item.ShowInfo(m_CourseInfoLst[index], m_CourseInfoLst[index].valueData);
            }
        }
        /// <summary>
        /// Renders from courseInfoNowList alone, using the same item setup as the course list.
        /// </summary>
        private void OnTodayListItem(int index, GObject obj)
        {
            if (obj is UICourseItem item)
            {
                item.SetIsWeek(true);
                item.ShowInfo(courseInfoNowList[index], courseInfoNowList[index].valueData);
            }
        }

        private void OnRenderReviewListItem(int index, GObject obj)
        {
            if (obj is UICourseItem item)
            {
                // Every review row receives the current reviewCount, so the rows follow the latest
                // badge count.
                item.setBgImage(reviewCount);
                item.SetIsWeek(true);
                item.ShowInfo(m_ReviewCourseLst[index], "", 1);
            }
        }

        private void OnLstItemClick(EventContext context)
        {
            GComponent gComponent = context.data as GComponent;
        }

        private void OnSetBtnClick()
        {
            GameEntry.FairyGUI.OpenView(UIView.Setting);
        }

        private void OnSignUpBtnClick()
        {
            // sessionType 1 opens the build's configured WeChat routine and the GoToWechat window.
            if (sessionType == 1)
            {
                GameEntry.app.OpenWeiXinRoutine(GameEntry.BuiltinData.BuildInfo.WeiXinRoutine);
                GameEntry.FairyGUI.OpenWindow(UIView.GoToWechat);
            }
            else if(sessionType == 2)
            {
                // SetSelectedIndex does not raise onChanged, so OnReviewChange is called directly
                // to load the course tab.
                m_ReviewCtr.SetSelectedIndex(0);
                this.OnReviewChange();
            }
        }

        //列表的时间
        public void ClassTips(CourseInfo courseInfo)
        {

            // Uses the device clock, whereas the countdown in OnServiceTimeRequest uses server
            // time. With a 19:00 start and 1800 seconds, the tip shows only strictly between 19:00
            // and 19:30 on the lesson's date. lessonId is stored even when the tip stays hidden.
            string[] timeList = courseInfo.CourseHourTime.Split('-');
            lessonId = courseInfo.lessonId;
            TimeSpan nowSpan;
            TimeSpan classStartSpan;
            TimeSpan classEndSpan;
            DateTime time = DateTime.Now;
            nowSpan = new TimeSpan(time.Ticks);

            time = Convert.ToDateTime(courseInfo.CourseDateTime + " " + timeList[0]);
            classStartSpan = new TimeSpan(time.Ticks);

            time = Convert.ToDateTime(courseInfo.CourseDateTime + " " + timeList[0]);
            time = time.AddSeconds(courseInfo.duration);
            classEndSpan = new TimeSpan(time.Ticks);

            if (nowSpan > classStartSpan && nowSpan < classEndSpan)
            {
                classTipsStatus.selectedIndex = 1;
                isInClassTime = true;
                string Name = courseInfo.lessonName + " " + courseInfo.LessonTitle;
                // The title is capped at 28 width units; longer titles are cut with CutByteString
                // and end in "...".
                string cutName = CutByteString(Name, 28);
                if (cutName != Name)
                {
                    courseName.text = cutName + "...";
                }
                else
                {
                    courseName.text = Name;
                }
            }
            else
            {
                isInClassTime = false;
                classTipsStatus.selectedIndex = 0;
            }
        }

        /// <summary>
        /// Counts width over UTF-16 little-endian bytes: each code unit counts 1, plus 1 more when
        /// its high byte is nonzero, so ASCII counts 1 and most CJK characters count 2. For "abc"
        /// with length 2 the loop stops at byte 3, which is zero, and moves to 4, giving "ab". A
        /// string that fits is returned whole, which makes ClassTips skip the "...".
        /// </summary>
        public static string CutByteString(string origStr, int length)
        {
            byte[] bytesOrig = Encoding.Unicode.GetBytes(origStr);
            int characterNum = 0;
            int validLength;
            for (validLength = 0; validLength < bytesOrig.GetLength(0) && characterNum < length; validLength++)
            {
                if (validLength % 2 == 0)
                    characterNum++;
                else if (bytesOrig[validLength] > 0)
                    characterNum++;
            }

            //chinese unicode double-byte
            if (validLength % 2 == 1)
            {
                // An odd byte count means the cut ended inside a code unit: a nonzero high byte
                // drops that character, and a zero one keeps it.
                if (bytesOrig[validLength] > 0)
                    validLength--;
                else
                    validLength++;
            }
            return Encoding.Unicode.GetString(bytesOrig, 0, validLength);
        }


        /// <summary>
        /// The result is the absolute difference as zero-padded "mm:ss" from the Minutes and
        /// Seconds parts, so a gap of 1 h 5 min 3 s gives "05:03"; it stays null only if an
        /// exception is caught.
        /// </summary>
        public static string DateDiff(TimeSpan BeginTime, TimeSpan EndTime)
        {
            string dateDiff = null;
            try
            {
                TimeSpan ts = BeginTime.Subtract(EndTime).Duration();
                string dHours = ts.Hours.ToString();   //小时
                string dMinutes = ts.Minutes.ToString();//分钟
                string dSeconds = ts.Seconds.ToString();//秒

                if (ts.Hours < 10)
                {
                    dHours = "0" + ts.Hours.ToString();
                }

                if (ts.Minutes < 10)
                {
                    dMinutes = "0" + ts.Minutes.ToString();
                }
                if (ts.Seconds < 10)
                {
                    dSeconds = "0" + ts.Seconds.ToString();
                }
                dateDiff = dMinutes + ":" + dSeconds;
            }
            catch
            {
            }
            return dateDiff;
        }
    }
}
