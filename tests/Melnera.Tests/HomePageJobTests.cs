/*
 * Checks the home page for several seeded students. Session writes one seed whose bookings and
 * star records are set relative to now and starts a PlayerSession on it; PlayAs writes a student's
 * token into the player's prefs before each Play, so the run starts logged in as that student.
 * Tests read the printed UI trees for the course cards, banner, star window and review tab. One
 * run uses StopServerAt and StartServerAt to take the server down and bring it back while the star
 * window loads.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Melnera.Tests
{
    public class HomePageJobTests
    {
        // The server's seed, logged in by token and with no card to choose, and lessons booked around now: Lily (1001)
        // has Hello Friends under way (an hour long), My Colours tomorrow, Count to Ten in two days and two lessons taken
        // before (At the Zoo read, My Family not); Amy (1003) only one taken yesterday; Tom (1002) nothing. Lily gets
        // three star records today besides her two of 2025.
        private static PlayerSession Session()
        {
            JsonObject seed = PlayerSession.ReadSeed();
            // Setting each token to 'tok' plus the id matches what PlayAs writes, and empty card
            // lists leave nothing to choose after login.
            foreach (JsonNode student in seed["Students"].AsArray())
            {
                student["Token"] = "tok" + student["Id"];
                student["Cards"] = new JsonArray();
            }
            seed["Lessons"][0]["Duration"] = 3600;
            DateTime now = DateTime.Now;
            // Each row holds student, lesson, start, taken and read. The rows are not in date
            // order (the booking two days out comes before tomorrow's), so the card order tested
            // below has to come from the player's sorting.
            object[][] bookings = { new object[] { 1001, 101, now.AddSeconds(-5), false, false }, new object[] { 1001, 103, now.AddDays(2), false, false },
                new object[] { 1001, 102, now.AddDays(1), false, false }, new object[] { 1001, 201, now.AddDays(-2), true, true },
                new object[] { 1001, 202, now.AddDays(-1), true, false }, new object[] { 1003, 301, now.AddDays(-1), true, false } };
            JsonArray list = new JsonArray();
            for (int i = 0; i < bookings.Length; i++)
            {
                object[] b = bookings[i];
                // Ids run from 7001 to 7006; start times use the sortable 's' format, which
                // carries no offset.
                list.Add(new JsonObject { ["Id"] = 7001 + i, ["StuId"] = (int)b[0], ["LessonId"] = (int)b[1], ["Start"] = ((DateTime)b[2]).ToString("s"), ["Taken"] = (bool)b[3], ["Read"] = (bool)b[4] });
            }
            seed["Bookings"] = list;
            for (int i = 1; i <= 3; i++)
            {
                // Adds stars 1, 2 and 3 at 1, 2 and 3 hours ago with ids 9101 to 9103, so the
                // 1-star record is the newest.
                seed["StarRecords"].AsArray().Add(new JsonObject { ["Id"] = 9100 + i, ["StuId"] = 1001, ["Stars"] = i, ["Type"] = 3, ["Content"] = "Class star " + i, ["Time"] = now.AddHours(-i).ToString("s") });
            }
            string seedPath = Path.GetTempFileName();
            File.WriteAllText(seedPath, seed.ToJsonString());
            return new PlayerSession("1.0", "--seed", seedPath);
        }

        // A Player run as the student whose token the device holds.
        private static string PlayAs(PlayerSession session, int id, string phone, params string[] commands)
        {
            File.WriteAllText(Path.Combine(session.DataPath, "PlayerPrefs.json"), "{\"Token\":\"tok" + id + "\",\"PhoneNumber\":\"" + phone + "\"}");
            return session.Play(commands);
        }

        [Fact]
        public void HomePageShowsTheStudentListsBannerStarsAndOpensALesson()
        {
            using (PlayerSession session = Session())
            {
                // Dumps the home page and opens the medals, the star window (pulling its list) and
                // settings. It then dismisses the class tip and opens the second course card,
                // whose details must replace the home page.
                string run = PlayAs(session, 1001, "13800000001", "until View/HomePage 40", "wait 1.5", "tree View/HomePage",
                    "click View/HomePage/MedalItem", "tree System", "click View/HomePage/StarItem", "until Window/Star 5", "wait 1",
                    "pull Window/Star/ContentLst", "wait 2", "tree Window/Star", "click Window/Star/CloseBtn", "wait 0.5",
                    "click View/HomePage/SetBtn", "until View/Setting 5", "click View/Setting/CloseBtn", "until View/HomePage 5",
                    "click View/HomePage/classTips/BtnIngore", "until View/HomePage/classTips 0",
                    "click View/HomePage/CourseLst/1/IntoBtn", "until View/CourseDetial 5", "tree View/CourseDetial/Title", "until View/HomePage 0");

                Assert.Contains("PhoneNum [GTextField] \"Lily\"", run);
                Assert.Contains("IdentityId [GTextField] \"ID:1001\"", run);
                Assert.Matches("MedalItem \\[UITopItem\\]\\s+title \\[GTextField\\] \"1\"\\s+StarItem \\[UITopItem\\]\\s+title \\[GTextField\\] \"8\"", run);
                Assert.Matches("0:CourseItem[\\s\\S]*\"Today's class\"[\\s\\S]*\"Hello Friends\"[\\s\\S]*\"Today\"[\\s\\S]*1:CourseItem", run);
                Assert.Matches("classTips \\[GComponent\\]\\s+CourseName \\[GTextField\\] \"Hello Friends Unit 1\"", run);
                Assert.Contains("\"Finish lessons to win medals!\"", run);
                // Newest first: the record from an hour ago comes before the one from three hours
                // ago, and both come before the older records.
                Assert.Matches("\"Class star 1\"[\\s\\S]*\"Class star 3\"[\\s\\S]*\"Homework finished\"[\\s\\S]*\"Preview finished\"", run);
                Assert.Contains("shown View/Setting", run);
                // A zero-second until reports a timeout once the ignored tip is gone; the same
                // check for the home page follows once the details open.
                Assert.Contains("timeout View/HomePage/classTips", run);
                Assert.Contains("View/CourseDetial/Title [GTextField] \"My Colours Unit 2\"", run);
                Assert.Matches("timeout View/HomePage\\r?\\n", run);

                // A new run finds the tip again, and its start button leads to the class welcome.
                string start = session.Play("until View/HomePage/classTips 40", "click View/HomePage/classTips/BtnStart", "until View/BeInClassWelCome 5");
                Assert.Contains("shown View/BeInClassWelCome", start);

                // Tom has no star records: a pull-up on the empty list leaves the empty state.
                string empty = PlayAs(session, 1002, "13800000002", "until View/HomePage 40", "click View/HomePage/StarItem", "until Window/Star 5", "wait 1",
                    "pull Window/Star/ContentLst", "wait 2", "tree Window/Star");
                Assert.DoesNotContain("Exception", session.PlayerErrors);
                Assert.Matches("ContentLst \\[GList\\]\\s+GroupStar \\[GGroup\\]\\s+NoStarTxt \\[GTextField\\] \"No star records yet\"", empty);

                // The server is down when the window asks for the first page; once it is back, a pull asks for that page again.
                session.StopServerAt = "waited 1.5";
                session.StartServerAt = "waited 2.5";
                // The waits line up with the stop and start markers: the server drops 1.5 s after
                // the home page appears, before the star window opens, and comes back at the 2.5 s
                // wait. The pull follows after a further 3 s.
                string retried = PlayAs(session, 1001, "13800000001", "until View/HomePage 40", "wait 1.5", "click View/HomePage/StarItem", "until Window/Star 5",
                    "wait 2.5", "wait 3", "pull Window/Star/ContentLst", "wait 2", "tree Window/Star");
                Assert.Contains("\"Class star 1\"", retried);
            }
        }

        [Fact]
        public void TodaysLessonsComeFirstThenTomorrowThenLaterDays()
        {
            using (PlayerSession session = Session())
            {
                string run = PlayAs(session, 1001, "13800000001", "until View/HomePage 40", "wait 1.5", "tree View/HomePage/CourseLst");

                // The labels are Today for the running lesson, Tomorrow for the next, then the
                // plain yyyy-MM-dd date for the lesson two days out.
                Assert.Matches("0:CourseItem[\\s\\S]*\"Today's class\"[\\s\\S]*\"Hello Friends\"[\\s\\S]*dataTime [^\n]*\"Today\"[\\s\\S]*"
                    + "1:CourseItem[\\s\\S]*\"This week\"[\\s\\S]*\"My Colours\"[\\s\\S]*dataTime [^\n]*\"Tomorrow\"[\\s\\S]*"
                    + "2:CourseItem[\\s\\S]*\"Count to Ten\"[\\s\\S]*dataTime [^\n]*\"" + DateTime.Now.AddDays(2).ToString("yyyy-MM-dd") + "\"", run);
                // Taken bookings add no cards, so three cards is all.
                Assert.DoesNotContain("3:CourseItem", run);
            }
        }

        [Fact]
        public void NoLessonsThisWeekShowsPlaceholderCardsAndNothingBookedTheEmptyState()
        {
            using (PlayerSession session = Session())
            {
                string amy = PlayAs(session, 1003, "13800000003", "until View/HomePage 40", "wait 1.5", "tree View/HomePage");
                string tom = PlayAs(session, 1002, "13800000002", "until View/HomePage 40", "wait 1.5", "tree View/HomePage");

                // Student 1003's only booking is taken, so both sections show placeholder cards
                // with status 0.
                Assert.Matches("0:CourseItem \\[UICourseItem\\] CourseStatusCtr=0[\\s\\S]*\"Today's class\"[\\s\\S]*\"No more classes today\"[\\s\\S]*"
                    + "1:CourseItem \\[UICourseItem\\] CourseStatusCtr=0[\\s\\S]*\"This week\"[\\s\\S]*\"No classes this week\"", amy);
                // Student 1002 has no bookings at all, so the page's course state is 0 and no card
                // is built.
                Assert.Contains("CourseStaus=0", tom);
                Assert.Contains("courseValue [GTextField] \"No classes yet. Sign up for a course!\"", tom);
                Assert.DoesNotContain("CourseItem", tom);
            }
        }

        [Fact]
        public void ReviewTabListsTakenLessonsNewestFirstWithTheUnreadBadge()
        {
            using (PlayerSession session = Session())
            {
                string run = PlayAs(session, 1001, "13800000001", "until View/HomePage 40", "wait 1.5", "tree View/HomePage/ReviewBtn",
                    "click View/HomePage/ReviewBtn", "wait 1.5", "tree View/HomePage", "page View/HomePage/ReviewCtr 0", "wait 1.5", "tree View/HomePage/CourseLst/0/CourseNumber");

                // Carriage returns are dropped so the line break in the expected text matches on
                // any platform; the badge counts the one lesson that was taken and not read.
                Assert.Contains("ReviewBtn [GButton] \"Review\" show=1\n  reviewText [GTextField] \"1\"", run.Replace("\r", ""));
                // Newest first: yesterday's unread lesson, highlighted with the New label, then
                // the read one from two days ago.
                Assert.Matches("ReviewCourseLst \\[GList\\]\\s+0:CourseItem [^\n]*bgState=1[\\s\\S]*\"New\"[\\s\\S]*\"My Family\"[\\s\\S]*"
                    + "1:CourseItem [^\n]*bgState=0[\\s\\S]*\"At the Zoo\"", run);
                // Paging back to 0 shows the upcoming list again, led by the lesson under way.
                Assert.Contains("CourseNumber [GTextField] \"Hello Friends\"", run);
            }
        }
    }
}
