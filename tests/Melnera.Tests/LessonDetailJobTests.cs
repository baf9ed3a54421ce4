/*
 * Drives the Player end to end through PlayerSession. Each test writes a changed copy of the
 * server's seed data to a temp file and starts the server on it. It then logs a seed student in by
 * SMS code and plays further command scripts, asserting on the printed component trees and events.
 * The first test books a course level, walks the lesson detail page, the star window, the report
 * link and a full device check with a tone WAV as the microphone, and then checks the stored
 * switch on a later start. The second sets bookings relative to the clock to reach each class
 * state, then checks that the device check names the failed devices. Each Play is a separate
 * Player run on the same data folder, so later runs see what earlier ones stored.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Melnera.Tests
{
    public class LessonDetailJobTests
    {
        /// <summary>
        /// The seed student's phone number; LogIn reads the SMS code the server prints for this
        /// number.
        /// </summary>
        private const string Phone = "13800000001";

        private static string Temp(string name)
        {
            // A fresh GUID in "N" form on every call keeps repeated and parallel runs from sharing
            // a file; name is only a suffix, such as ".wav" or ".json".
            return Path.Combine(Path.GetTempPath(), "melnera-" + Guid.NewGuid().ToString("N") + name);
        }

        // A 16-bit mono WAV: a 440 Hz tone at half scale.
        private static string ToneWav()
        {
            // 16000 samples at the 16 kHz rate WriteWav declares make one second of sound; i/16000
            // turns the index into seconds, so i = 8000 is the sample at 0.5 s.
            short[] samples = Enumerable.Range(0, 16000).Select(i => (short)(16383 * Math.Sin(2 * Math.PI * 440 * i / 16000))).ToArray();
            // The returned path is what the --mic option is given.
            return PlayerSession.WriteWav(Temp(".wav"), samples);
        }

        /// <summary>
        /// Logs in and books a level, then in one later run opens settings, the lesson detail page,
        /// the star window and the report, and goes through the device check into class; a last run
        /// checks what was stored.
        /// </summary>
        [Fact]
        public void TheLessonDetailShowsTheLessonAndStartsThroughTheDeviceCheck()
        {
            // Lily's card offers a fourth level, past the three age labels.
            JsonObject seed = PlayerSession.ReadSeed();
            // Adds course 4 to the first card of the first student, so the level list has one more
            // entry to choose from.
            seed["Students"][0]["Cards"][0]["Courses"].AsArray().Add(4);
            // With Orderfield 3 the added course is expected as the fourth LevelItem, labelled
            // "Level 3" rather than by its CourseName.
            seed["Courses"].AsArray().Add(new JsonObject { ["Id"] = 4, ["Orderfield"] = 3, ["CourseName"] = "Level 4 Expert" });
            string seedPath = Temp(".json");
            File.WriteAllText(seedPath, seed.ToJsonString());
            // The "--seed" argument makes the server start from the changed seed file instead of
            // its own seed.json.
            using (PlayerSession session = new PlayerSession("1.0", "--seed", seedPath))
            {
                // Set before LogIn so that both of its Player runs, and every later Play, read the
                // tone as microphone input.
                session.PlayerArgs = new[] { "--mic", ToneWav() };
                string booked = session.LogIn(Phone, "until View/SelectCourse 10", "click View/SelectCourse/SelectStuAgeLst/2", "click View/SelectCourse/SelectSchAgeLst/0",
                    "wait 0.5", "click View/SelectCourse/ReviseBtn", "tree View/SelectCourse/SelectLvLst", "click View/SelectCourse/CloseBtn",
                    "click View/SelectCourse/StartBtn", "until View/HomePage 10");
                // [\s\S]* may cross lines between item 0 and item 3, while [^\n]* stays on item
                // 3's own line so that the LevelInfo text must belong to that item.
                Assert.Matches("0:LevelItem \\[GButton\\] selected[\\s\\S]*3:LevelItem [^\n]*\\s+LevelInfo \\[GTextField\\] \"Level 3\"", booked);
                // PlayerErrors only holds the standard error of the last Player run, the second
                // one started by LogIn.
                Assert.DoesNotContain("Exception", session.PlayerErrors);
                Assert.Contains("shown View/HomePage", booked);

                // The two trees of Window/DevicePro around "wait 8.5" give the speakState=1 and
                // speakState=0 lines asserted below; the later SureBtn and CancelBtn clicks step
                // through the sound, camera and retest stages.
                string output = session.Play("until View/HomePage 40", "click View/HomePage/SetBtn", "until View/Setting 5", "click View/Setting/CheckSetBtn",
                    "click View/Setting/CloseBtn", "until View/HomePage 5", "wait 1", "click View/HomePage/CourseLst/0", "until View/CourseDetial 5", "wait 1",
                    "tree View/CourseDetial", "tree Loading", "click View/CourseDetial/Star", "until Window/Star 5", "click Window/Star/CloseBtn",
                    "click View/CourseDetial/BtnReport", "click View/CourseDetial/BtnStart", "until Window/DevicePro 5", "click Window/DevicePro/CheckBtn",
                    "click Window/DevicePro/SpeakBtn", "tree Window/DevicePro", "wait 8.5", "tree Window/DevicePro", "click Window/DevicePro/SureBtn", "wait 1",
                    "tree Window/DevicePro/soundLeft", "click Window/DevicePro/SureBtn", "wait 0.5", "tree Window/DevicePro/WebCam",
                    "click Window/DevicePro/CancelBtn", "tree Window/DevicePro", "click Window/DevicePro/ReTestBtn", "tree Window/DevicePro",
                    "click Window/DevicePro/SureBtn", "click Window/DevicePro/SureBtn", "click Window/DevicePro/SureBtn", "tree Window/DevicePro",
                    "click Window/DevicePro/SelectBtn", "click Window/DevicePro/BeginBtn", "until View/BeInClassWelCome 5", "wait 0.5", "tree Window");

                // DayOfWeek counts Sunday as 0, so the array starts on Sunday's label; on a
                // Wednesday (3) the date line must end with week[3].
                string[] week = { "周日", "周一", "周二", "周三", "周四", "周五", "周六" };
                Assert.Contains("Date [GTextField] \"" + DateTime.Today.ToString("yyyy-MM-dd") + " " + week[(int)DateTime.Today.DayOfWeek] + "\"", output);
                // Only the HH:mm-HH:mm shape is checked, since the lesson time depends on when the
                // test runs.
                Assert.Matches("Time \\[GTextField\\] \"\\d\\d:\\d\\d-\\d\\d:\\d\\d\"", output);
                Assert.Contains("Title [GTextField] \"Hello Friends Unit 1\"", output);
                Assert.Contains("Name [GTextField] \"Ms. Anna\"", output);
                Assert.Contains("Level [GTextField] \"0\"", output);
                Assert.Contains("mubiao [GTextField] \"Say hello and your name\"", output);
                Assert.Contains("Star [GLabel] \"0\"", output);
                Assert.Contains("Medal [GLabel] \"1\"", output);
                Assert.Contains("State [GComponent] c1=0", output);
                Assert.Contains("lebal [GTextField] \"课后20分钟内生成\"", output);
                Assert.Contains("Content [GLoader] url= texture", output);
                Assert.Contains("Head [GLoader] url= texture", output);
                // The "tree Loading" taken after "wait 1" must no longer show the Loading text.
                Assert.DoesNotContain("Loading...", output);
                Assert.Contains("shown Window/Star", output);
                // stuId and lessonId come from the seed; time= accepts any digits because its
                // value changes from run to run.
                Assert.Matches(@"OpenURL http://127\.0\.0\.1:5080/#/report\?stuId=1001&lessonId=101&time=\d+", output);
                Assert.Contains("DevicePro [GComponent] DeviceCtr=1 isShow=0 speakState=1", output);
                Assert.Contains("DevicePro [GComponent] DeviceCtr=1 isShow=0 speakState=0", output);
                // Accepts any width from 400 to 499, so the level measured from the tone need not
                // be exact.
                Assert.Matches(@"mask \[GGraph\] width=4\d\d", output);
                Assert.Contains("WebCam [GLoader] url= texture", output);
                Assert.Contains("n91 [GTextField] \"请家长检查摄像头,保证正常上课\"", output);
                Assert.Contains("Check_Speak [GComponent] StatusCtr=0", output);
                Assert.Contains("DevicePro [GComponent] DeviceCtr=5", output);
                Assert.Contains("shown View/BeInClassWelCome", output);
                // After the last entry into class, no later line mentions DevicePro, so the final
                // "tree Window" no longer finds that window.
                Assert.DoesNotContain("DevicePro", output.Substring(output.LastIndexOf("shown View/BeInClassWelCome")));

                // The radio stored the switch: the settings show it on again, and back leads to the course tab.
                string again = session.Play("until View/HomePage 40", "click View/HomePage/CourseLst/0", "until View/CourseDetial 5", "wait 1",
                    "click View/CourseDetial/BtnBcak", "until View/HomePage 5", "tree View/HomePage", "click View/HomePage/SetBtn", "until View/Setting 5",
                    "tree View/Setting/CheckSetBtn");
                // ReviewCtr=0 is the home page's course tab, the tab that BtnBcak led back to.
                Assert.Contains("HomePage [GComponent] ReviewCtr=0", again);
                Assert.Contains("CheckSetBtn [GButton] button=0", again);
            }
        }

        /// <summary>
        /// Uses three bookings timed from now, before, during and after class, then runs the device
        /// check from settings three times with different failed devices.
        /// </summary>
        [Fact]
        public void TheClassStateFollowsTheClockAndTheDeviceCheckNamesTheFailedDevices()
        {
            JsonObject seed = PlayerSession.ReadSeed();
            // With a course already chosen, this login script waits for View/HomePage directly
            // instead of the course choice.
            seed["Students"][0]["Cards"][0]["ChosenCourse"] = 1;
            // Edits every lesson with Id 201; if there were none the loop would leave the seed
            // unchanged.
            foreach (JsonNode lesson in seed["Lessons"].AsArray().Where(l => (int)l["Id"] == 201))
            {
                lesson["Duration"] = 3600;
                // This 29-character name is expected to be cut to its first 28 characters plus
                // "...", as the Title assertion shows.
                lesson["LessonName"] = "At the Zoo with Animals Today";
            }
            // Read once so that all three start times are offsets from the same instant.
            DateTime now = DateTime.Now;
            // Replaces the seed bookings: 7001 is taken two hours ago with a report time, 7002
            // began a minute ago, and 7003 is tomorrow, giving the c1=2, c1=1 and c1=0 states
            // asserted below.
            seed["Bookings"] = new JsonArray(
                new JsonObject { ["Id"] = 7001, ["StuId"] = 1001, ["LessonId"] = 101, ["Start"] = now.AddHours(-2), ["Taken"] = true, ["ReportTime"] = "2026-01-01 10:00" },
                new JsonObject { ["Id"] = 7002, ["StuId"] = 1001, ["LessonId"] = 201, ["Start"] = now.AddMinutes(-1) },
                new JsonObject { ["Id"] = 7003, ["StuId"] = 1001, ["LessonId"] = 102, ["Start"] = now.AddDays(1) });
            string seedPath = Temp(".json");
            File.WriteAllText(seedPath, seed.ToJsonString());
            using (PlayerSession session = new PlayerSession("1.0", "--seed", seedPath))
            {
                // CourseLst/1 is opened first and expected not to have started; ReviewCourseLst/0
                // is the taken lesson, and CourseLst/0 is the running one, whose BtnStart leads
                // into class.
                string states = session.LogIn(Phone, "until View/HomePage 20", "wait 1",
                    "click View/HomePage/CourseLst/1", "until View/CourseDetial 5", "wait 1", "tree View/CourseDetial/State", "click View/CourseDetial/BtnStart",
                    "tree System", "click View/CourseDetial/BtnBcak", "until View/HomePage 5", "click View/HomePage/ReviewBtn", "wait 0.5",
                    "click View/HomePage/ReviewCourseLst/0", "until View/CourseDetial 5", "wait 1", "tree View/CourseDetial", "click View/CourseDetial/BtnBcak",
                    "until View/HomePage 5", "tree View/HomePage", "click View/HomePage/CourseBtn", "wait 0.5", "click View/HomePage/CourseLst/0",
                    "until View/CourseDetial 5", "wait 1", "tree View/CourseDetial", "click View/CourseDetial/BtnStart", "wait 0.5", "tree View");

                Assert.Contains("State [GComponent] c1=0", states);
                Assert.Contains("title [GTextField] \"The class opens 10 minutes before it starts\"", states);
                Assert.Contains("State [GComponent] c1=2", states);
                Assert.Contains("BtnStart [GButton] \"课程回看\"", states);
                Assert.Contains("lebal [GTextField] \"生成于2026-01-01 10:00\"", states);
                Assert.Contains("HomePage [GComponent] ReviewCtr=1", states);
                Assert.Contains("State [GComponent] c1=1", states);
                Assert.Contains("Title [GTextField] \"At the Zoo with Animals Toda...\"", states);
                // Exactly one welcome component must appear, from the final "tree View", so the
                // earlier BtnStart on the not-started lesson opened none.
                Assert.Single(Regex.Matches(states, @"BeInClassWelCome \[GComponent\]"));

                // Each of the three passes answers the sound, microphone and camera steps with a
                // different mix of CancelBtn and SureBtn, and the n91 tree after each pass shows
                // which devices failed.
                string check = session.Play("until View/HomePage 40", "click View/HomePage/SetBtn", "until View/Setting 5", "click View/Setting/CheckBtn",
                    "until Window/DevicePro 5", "click Window/DevicePro/CheckBtn", "click Window/DevicePro/CancelBtn", "wait 0.5", "tree Window/DevicePro/soundLeft",
                    "click Window/DevicePro/CancelBtn", "click Window/DevicePro/SureBtn", "tree Window/DevicePro/n91",
                    "click Window/DevicePro/ReTestBtn", "click Window/DevicePro/CancelBtn", "click Window/DevicePro/SureBtn", "click Window/DevicePro/CancelBtn", "tree Window/DevicePro/n91",
                    "click Window/DevicePro/ReTestBtn", "click Window/DevicePro/CancelBtn", "click Window/DevicePro/CancelBtn", "click Window/DevicePro/CancelBtn", "tree Window/DevicePro/n91",
                    "click Window/DevicePro/ReTestBtnNo", "wait 0.5", "tree Window", "click View/Setting/CheckBtn", "until Window/DevicePro 5",
                    "click Window/DevicePro/CloseBtn", "wait 0.5", "tree Window", "click View/Setting/CloseBtn", "until View/HomePage 5",
                    "click View/HomePage/ReviewBtn", "wait 0.5", "click View/HomePage/ReviewCourseLst/0", "until View/CourseDetial 5", "wait 1",
                    "click View/CourseDetial/BtnStart", "until View/BeInClassWelCome 5");

                // A cancelled sound step leaves the volume mask at width 0.
                Assert.Contains("mask [GGraph] width=0", check);
                Assert.Contains("\"请家长检查扬声器,麦克风,保证正常上课\"", check);
                Assert.Contains("\"请家长检查扬声器,摄像头,保证正常上课\"", check);
                Assert.Contains("\"请家长检查扬声器,麦克风,摄像头,保证正常上课\"", check);
                // Only the two whole-Window trees could list this component, so the window was
                // closed both after ReTestBtnNo and after CloseBtn.
                Assert.DoesNotContain("DevicePro [GComponent]", check);
                Assert.Contains("shown View/BeInClassWelCome", check);
            }
        }
    }
}
