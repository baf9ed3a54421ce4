/*
 * Shows one lesson's details and sends the student on to class, replay or the report. OnInit reads
 * the CourseDetialType, stores it in BeInClassDataService and requests CourseDetails. The handler
 * registered in AddEventListener fills the labels, picks the state (not started, started or
 * ended), loads two images and rebinds the start button. A 300-second repeating timer asks for the
 * details again until a report time comes back. The start button passes an object array of the
 * details and course type to DevicePro or BeInClassWelCome. RemoveEventListener undoes all of
 * this: it frees both downloaded textures, disposes the loaders and clears the click lists.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UtilityModule;
namespace melnera
{
    public class CourseDetialViewController : ViewControllerBase
    {

        /// <summary>
        /// Seconds between detail refreshes. It is read only when AddEventListener starts the
        /// timer.
        /// </summary>
        public int m_ReFreshTime = 300;
        private GButton btnStart;
        private GButton btnReport;
        private GButton btnBack;
        private GTextField date;
        private GTextField time;
        private GTextField name;
        private GTextField level;
        private GTextField mubiao;
        private GTextField reportLabel;
        private GTextField title;
        private GComponent courseInfo;
        private GComponent state;
        private GLoader headLoad;
        private GImage headImg;
        private int courseId;
        private RoleDataService m_RoleDataService;

        private GTextField Medal;
        private GTextField Star;

        // star or medal与mark的状态
        public Controller controllerMark;
        private Controller controllerShow;

        private GLabel ui_StarItem;
        private GLabel ui_MedalItem;
        /// <summary>
        /// Time pushed by the web request layer through RegistRequestTime. It stays at
        /// default(DateTime), whose year is 1, until the first push.
        /// </summary>
        private DateTime dateTimeNow;

        private CourseDetialType courseDetailType;

        private GLoader ui_Content;

        /// <summary>
        /// Copied from RoleDataService in OnInit; when false, the reply handler leaves the report
        /// controller and label untouched.
        /// </summary>
        bool m_CanShowReport;
        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            // userData must be a CourseDetialType; its lessonId is kept in courseId for the
            // request, the refresh timer and the report address.
            courseDetailType = (CourseDetialType)userData;
            courseId = courseDetailType.lessonId;
            btnStart = View.GetChild("BtnStart").asButton;
            btnReport = View.GetChild("BtnReport").asButton;
            btnBack = View.GetChild("BtnBcak").asButton; ;
            date = View.GetChild("Date").asTextField;
            time = View.GetChild("Time").asTextField;
            name = View.GetChild("Name").asTextField;
            level = View.GetChild("Level").asTextField;
            controllerMark = View.GetController("mark");
            controllerShow = View.GetController("show");
            mubiao = View.GetChild("mubiao").asTextField;
            reportLabel = View.GetChild("lebal").asTextField;
            title = View.GetChild("Title").asTextField;
            courseInfo = View.GetChild("CourseInfo").asCom;
            state = View.GetChild("State").asCom;
            headLoad = View.GetChildByPath("Head.Head").asLoader;
            headImg = View.GetChildByPath("Head.n4").asImage;
            ui_StarItem = View.GetChild("Star") as GLabel;
            ui_MedalItem = View.GetChild("Medal") as GLabel;
            Star = View.GetChildByPath("Star.title").asTextField;

            Medal = View.GetChildByPath("Medal.title").asTextField;

            ui_Content= courseInfo.GetChild("Content").asLoader;

            m_RoleDataService = GameEntry.DataService.GetDataService<RoleDataService>();
            m_CanShowReport= m_RoleDataService.canShowReport;
            // Publishing the course type to BeInClassDataService lets the class views reach the
            // same lesson.
            GameEntry.DataService.GetDataService<BeInClassDataService>().courseDetialType= courseDetailType;
            int studentId = m_RoleDataService.loginData.identityId;
            GameEntry.webRequest.Get(WebUrlDefine.CourseDetails, new { stuId = studentId, lessonId = courseId });
            // Ties loading of the details request to this view through SignLoading.
            GameEntry.webRequest.SignLoading(WebUrlDefine.CourseDetails, UIView.CourseDetial);
        }

        private void RegistRequestTime(DateTime dateTime)
        {
            dateTimeNow = dateTime;
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            GameEntry.webRequest.RegisterDateTime(RegistRequestTime);
            // In FairyGUI a repeat count of 0 means the timer runs until removed, which happens
            // once a report time arrives or in RemoveEventListener.
            Timers.inst.Add(m_ReFreshTime, 0, OnTimeRepeat);
            ui_StarItem.onClick.Add(() =>
            {
                SoundExtension.PlaySound(GameEntry.Sound, 20200003, "UISound");
                GameEntry.FairyGUI.OpenWindow(UIView.Star);
            });
            ui_MedalItem.onClick.Add(() =>
            {
                SoundExtension.PlaySound(GameEntry.Sound, 20200003, "UISound");
                GameEntry.FairyGUI.ShowMessage("CheckXunzhang");
            });
            // This handler runs once for the first load and again on every timer refresh, so
            // everything it sets is rewritten each time.
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.CourseDetails, (bool isSuccess, UtilityModule.ResponseInfo responseInfo, string reqId) =>
            {
                if (isSuccess)
                {
                    CourseDetailsData courseData = responseInfo.ToData<CourseDetailsData>();
                    Debug.Log("课程详情" + Newtonsoft.Json.JsonConvert.SerializeObject(courseData));
                    // classTime is a range such as "19:00-19:45", so part 0 is the start time and
                    // part 1 the end time.
                    string[] classTimeParts = courseData.classTime.Split('-');
                    DateTime checkTime = System.DateTime.Now;
                    // Ticks turn three DateTime values into TimeSpans for comparison. The start is
                    // the lesson date plus the start time, and the end is that start plus duration
                    // seconds.
                    TimeSpan timeNow = new TimeSpan(checkTime.Ticks);
                    checkTime = Convert.ToDateTime(courseData.lessonDate.ToString("yyyy-MM-dd") + " " + classTimeParts[0]);
                    TimeSpan timeStart = new TimeSpan(checkTime.Ticks);
                    checkTime = Convert.ToDateTime(courseData.lessonDate.ToString("yyyy-MM-dd") + " " + classTimeParts[0]);
                    checkTime = checkTime.AddSeconds(courseData.duration);
                    TimeSpan timeEnd = new TimeSpan(checkTime.Ticks);
                    // Example with a start of 19:00 and a duration of 2700: at 18:30 the index is
                    // 0, at 19:20 it is 1, and at 19:50 it is 2.
                    if (timeNow < timeStart)
                    {//未开始
                    
                        state.GetController("c1").SetSelectedIndex(0);
                        btnStart.title = GameEntry.Localization.GetString("StartCounrseHouse");

                    }
                    else if (timeNow > timeStart && timeNow < timeEnd)
                    {//已开始
                        state.GetController("c1").SetSelectedIndex(1);
                        btnStart.title = GameEntry.Localization.GetString("StartCounrseHouse");
                    }
                    else
                    { //已结束
                        state.GetController("c1").SetSelectedIndex(2);
                        // The literal "已结束" set here is what the start button compares against to
                        // ignore taps.
                        btnStart.title = "已结束";
                    }

                    // Course type 1 replaces whichever title the time state chose with the replay
                    // title.
                    if (courseDetailType.courseType == 1)
                    {
                        btnStart.title = "课程回看";
                    }
                    if (m_CanShowReport)
                    {
                        if (!string.IsNullOrEmpty(courseData.reportCreatedTime))
                    {
                        // With a report time present, index 2 shows when the report was made, and
                        // the refresh timer stops because nothing more will change.
                        controllerShow.selectedIndex = 2;
                        reportLabel.text = "生成于" + courseData.reportCreatedTime;
                        Timers.inst.Remove(OnTimeRepeat);
                    }
                    else
                    {
                        // Without a report time, index 1 stays and the timer keeps polling every
                        // m_ReFreshTime seconds.
                        controllerShow.selectedIndex = 1;
                        reportLabel.text = "课后20分钟内生成";
                    }
                    }
                    
                  

                    // Indexed by DayOfWeek, which starts at Sunday = 0, so a Wednesday date picks
                    // index 3, "周三".
                    string[] week = { "周日", "周一", "周二", "周三", "周四", "周五", "周六" };
                    string titleStr = courseData.lessonName.Trim() + " " + courseData.lessonTitle.Trim();


                    // Titles wider than 28 units are cut by CutByteString and end in "..." to fit
                    // the label.
                    string cutTitle = CutByteString(titleStr, 28);
                    if (cutTitle != titleStr)
                    {
                        title.text = cutTitle + "...";
                    }
                    else
                    {
                        title.text = titleStr;
                    }
                    // The date label reads as the yyyy-MM-dd date followed by the weekday from the
                    // array above.
                    date.text = courseData.lessonDate.ToString("yyyy-MM-dd") + " " + week[(int)courseData.lessonDate.DayOfWeek];
                    time.text = courseData.classTime;
                    name.text = courseData.teaName;
                    level.text = courseData.level;
                    mubiao.text = courseData.learnTarget;
                    string str = courseData.lessonName;
                    // Compares the last four characters of the lesson name with "新课学习": a match
                    // selects mark index 1, anything else selects index 2.
                    if (str.Substring(str.Length - 4, 4) == "新课学习")
                    {
                        controllerMark.selectedIndex = 1;
                    }
                    else
                    {
                        controllerMark.selectedIndex = 2;
                    }

                    //课程开始时间 课程结束时间

                    if (classTimeParts != null && classTimeParts.Length > 1)
                    {
                        // Each time part is split on ':' and parsed, so "19:00" becomes {19, 0}
                        // and is handed with the lesson date to DateTimeUtility.GetStartTime.
                        courseData.LessionStartTime = DateTimeUtility.GetStartTime(courseData.lessonDate, Array.ConvertAll<string, int>(classTimeParts[0].Split(':'), int.Parse));
                        courseData.LessionEndTime = DateTimeUtility.GetStartTime(courseData.lessonDate, Array.ConvertAll<string, int>(classTimeParts[1].Split(':'), int.Parse));
                    }

                    // Stars come from this lesson's reply, while the medal count comes from the
                    // student's stored data.
                    Star.text = courseData.stars.ToString();
                    Medal.text = m_RoleDataService.studentData.medalCount.ToString();

                    DownloadImg(courseData);

                    // Set on every reply, so one handler stands however often the details are refreshed.
                    btnStart.onClick.Set(() =>
                    {
                        // Taps do nothing once the title is the ended label set by the state check
                        // above.
                        if (btnStart.text == "已结束")
                        {
                            return;
                        }
                      
                        // The receiving views read this array as index 0 for the details and index
                        // 1 for the course type.
                        object[] value = new object[]
                        {
                            courseData,
                            courseDetailType.courseType
                        };

                        //不是回看才加时间校验
                        if (courseData.lessonStatus != 3)
                        {
                            // Year 1 means no server time has been pushed yet, so the device clock
                            // is used.
                            if (dateTimeNow.Year.ToString() == "1")
                            {
                                dateTimeNow = System.DateTime.Now;

                            }

                            // Example: a start of 19:00 at 18:45 gives 15 minutes, which shows the
                            // "LessonCourseTime" message and blocks entry; at 18:52 it gives 8
                            // minutes and entry goes ahead.
                            var totalMinute = (courseData.LessionStartTime - dateTimeNow).TotalMinutes;
                            if (totalMinute >= 10)
                            {
                                GameEntry.FairyGUI.ShowMessage("LessonCourseTime");
                                return;
                            }
                            //非旗舰机切换提示界面
                            if (!GameEntry.Setting.GetBool("DeviceProSwitch"))
                            {
                                // With the "DeviceProSwitch" setting off, the same array is
                                // wrapped in WindowParams and shown in the DevicePro window
                                // instead of going straight to the welcome view.
                                GameEntry.FairyGUI.OpenWindow(UIView.DevicePro, new WindowParams()
                                {
                                    Params = value
                                });
                            }
                            else
                            {
                                GameEntry.FairyGUI.OpenView(UIView.BeInClassWelCome, value);
                            }
                        }
                        else //是回看
                        {
                            // A lesson with status 3 opens only for course type 1; for any other
                            // type the tap does nothing.
                            if (courseDetailType.courseType == 1)
                            {
                                //非旗舰机切换提示界面
                                if (!GameEntry.Setting.GetBool("DeviceProSwitch"))
                                {
                                    GameEntry.FairyGUI.OpenWindow(UIView.DevicePro, new WindowParams()
                                    {
                                        Params = value
                                    });
                                }
                                else
                                {
                                    GameEntry.FairyGUI.OpenView(UIView.BeInClassWelCome, value);
                                }
                            }
                        }


                    });

                }
            });
            btnReport.onClick.Add(() =>
            {
                // The default address puts the API base address from the build info before the
                // report path. The query carries the student id, the lesson id and the current
                // tick count, so each tap builds a different address.
                var openUrl = string.Format("{3}/#/report?stuId={0}&lessonId={1}&time={2}", m_RoleDataService.loginData.identityId, courseId, DateTime.Now.Ticks, GameEntry.BuiltinData.BuildInfo.WebRequestUrl);
                // The report address follows the API address used in this build; an unknown one
                // is served by the API address itself.
                switch (GameEntry.BuiltinData.BuildInfo.WebRequestUrl)
                {
                    case "http://test-api.lesson-site.example":

                        openUrl = string.Format("http://test-report.lesson-site.example/#/report?stuId={0}&lessonId={1}&time={2}", m_RoleDataService.loginData.identityId, courseId, DateTime.Now.Ticks);
                        break;

                    case "https://beta-api.lesson-site.example":
                        openUrl = string.Format("https://beta-report.lesson-site.example/#/report?stuId={0}&lessonId={1}&time={2}", m_RoleDataService.loginData.identityId, courseId, DateTime.Now.Ticks);
                        break;
                    case "https://api.lesson-site.example":
                        openUrl = string.Format("https://report.lesson-site.example/#/report?stuId={0}&lessonId={1}&time={2}", m_RoleDataService.loginData.identityId, courseId, DateTime.Now.Ticks);
                        break;
                }

                // The report opens through the app's OpenWebURL call with the chosen address.
                GameEntry.app.OpenWebURL(openUrl);
            });
            btnBack.onClick.Add(() =>
            {
                // Going back closes every view and reopens the home page with the same course
                // type.
                GameEntry.FairyGUI.CloseAllViews();
                GameEntry.FairyGUI.OpenView(UIView.HomePage, courseDetailType.courseType);

            });
        }
        /// <summary>
        /// Repeats the OnInit request, and the registered handler redraws the page from the reply.
        /// </summary>
        private void OnTimeRepeat(object o)
        {
            int studentId = m_RoleDataService.loginData.identityId;
            GameEntry.webRequest.Get(WebUrlDefine.CourseDetails, new { stuId = studentId, lessonId = courseId });
        }

        private void setButValue()
        {
            // Parses the start hour and minute from the time label, so "19:00-19:45" gives 19 and
            // 0; TryParse leaves 0 for a part it cannot read.
            string[] timeParts = time.text.Split('-')[0].Split(':');

            int.TryParse(timeParts[0], out int hour);
            int.TryParse(timeParts[1], out int minute);
            int timeCurrentSecondSum = DateTime.Now.Hour * 3600;
            int timeCurrentMinuteSum = DateTime.Now.Minute * 60;
            int timecurrentSecond = DateTime.Now.Second;
        }

        private void DownloadImg(CourseDetailsData courseData)
        {
            // Both image addresses are marked with SignLoading against the home page view before
            // their downloads start.
            GameEntry.webRequest.SignLoading(courseData.teaHeadUrl, UIView.HomePage);


            GameEntry.webRequest.SignLoading(courseData.lessonCoverImg, UIView.HomePage);
            GameEntry.webRequest.DownLoadTexture(courseData.teaHeadUrl, (Texture2D texture) =>
            {
                // Shows the head frame image once the picture arrives; the check covers a reply
                // that comes after RemoveEventListener has cleared headImg.
                if (headImg != null)
                {
                    headImg.visible = true;
                }
                headLoad.SetWebTexture(texture);
            });
            GameEntry.webRequest.DownLoadTexture(courseData.lessonCoverImg, (Texture2D texture) =>
            {
                ui_Content.SetWebTexture(texture);
            });
        }

        protected override void RemoveEventListener()
        {
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.CourseDetails);
   
            GameEntry.webRequest.UnRegisterDateTime(RegistRequestTime);
         
            // Textures are handed back to the web request layer before the loaders holding them
            // are disposed.
            GameEntry.webRequest.UnLoadTexture(headLoad.GetWebTexture());
            GameEntry.webRequest.UnLoadTexture(ui_Content.GetWebTexture());
            headLoad.Dispose(); headLoad = null;

            ui_Content.Dispose();
            ui_Content = null;

            headImg = null;
            Timers.inst.Remove(OnTimeRepeat);
            // Clear is used because the handlers are lambdas that cannot be removed by reference;
            // the start button handler set in the reply goes too.
            ui_StarItem.onClick.Clear();
            ui_MedalItem.onClick.Clear();
            btnStart.onClick.Clear();
            btnReport.onClick.Clear();
            btnBack.onClick.Clear();
            // The base call comes last, after this view's own cleanup.
            base.RemoveEventListener();
        }

        private void OnStarItemClick()
        {
            GameEntry.FairyGUI.OpenWindow(UIView.Star);
        }



        /// <summary>
        /// Cuts a string to a display width using UTF-16 LE bytes. Each character's low byte counts
        /// 1, and its high byte adds 1 only when nonzero, so ASCII counts 1 and CJK counts 2. With
        /// length 28, fifteen CJK characters give the first fourteen, and twenty-eight ASCII
        /// characters come back whole.
        /// </summary>
        public static string CutByteString(string origStr, int length)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(origStr);
            int count = 0;
            int len = 0;
            while (count < bytes.GetLength(0) && len < length)
            {
                if (count % 2 == 0)
                {
                    len++;
                }
                else
                {
                    if (bytes[count] > 0)
                    {
                        len++;
                    }
                }
                count++;
            }
            // When the loop stops between the bytes of a character, a nonzero high byte drops that
            // character. A zero high byte keeps it: 27 ASCII characters followed by a CJK one
            // return just the 27 ASCII.
            if (count % 2 == 1)
            {
                if (bytes[count] > 0)
                {
                    count--;
                }
                else
                {
                    count++;
                }
            }
            return Encoding.Unicode.GetString(bytes, 0, count);
        }

    }
}
