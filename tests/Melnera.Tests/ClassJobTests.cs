/*
 * Drives the player through scripted UI commands into a lesson's live class, then checks the
 * printed UI trees and the saved server state. WriteSeed sets when the first lesson starts and a
 * repeating cycle of class items, WriteSpeech writes a microphone recording, and both go to a
 * PlayerSession. A login run either goes all the way in with s_ToTheClass or stops at the home
 * page with its first five commands; Play then re-enters through s_BackInClass, joined by Then to
 * each test's own steps. Output is sliced at marker lines so each assertion sees only what follows
 * a given step, and the state file is read last.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Melnera.Tests
{
    public class ClassJobTests
    {
        private const string Phone = "13800000001";

        /// <summary>
        /// Route from the level choice after a first login to the class welcome: it picks entry 2
        /// of the student-age list and entry 1 of the school-age list, starts, opens the first
        /// home-page course and presses start in its details. Its first five commands end once the
        /// home page is up, and the tests that play again afterwards use only those.
        /// </summary>
        private static readonly string[] s_ToTheClass = { "until View/SelectCourse 20", "click View/SelectCourse/SelectStuAgeLst/2",
            "click View/SelectCourse/SelectSchAgeLst/1", "click View/SelectCourse/StartBtn", "until View/HomePage 10", "wait 1",
            "click View/HomePage/CourseLst/0", "until View/CourseDetial 5", "wait 1", "click View/CourseDetial/BtnStart", "until View/BeInClassWelCome 5" };

        // After the level is chosen, a new start goes from the home page into the class.
        private static readonly string[] s_BackInClass = { "until View/HomePage 40", "wait 1", "click View/HomePage/CourseLst/0", "until View/CourseDetial 5",
            "wait 1", "click View/CourseDetial/BtnStart", "until View/BeInClassWelCome 5", "click View/BeInClassWelCome/timer", "until View/BeInClassMain 3" };

        /// <summary>
        /// Builds a new array with first's commands followed by then's, so a shared route can be
        /// extended inline without changing either input; for example s_BackInClass (9 commands)
        /// plus 3 extra steps gives 12, run in that order.
        /// </summary>
        private static string[] Then(string[] first, params string[] then)
        {
            string[] all = new string[first.Length + then.Length];
            first.CopyTo(all, 0);
            then.CopyTo(all, first.Length);
            return all;
        }

        [Fact]
        public void WelcomeOpensTheClassWhoseWaitingRoomCountsDownAndBackAsksBeforeReturningToTheDetails()
        {
            using (PlayerSession session = new PlayerSession())
            {
                // The script dumps the welcome screen and waits up to 6 s for the class. It then
                // dismisses the guide and presses back twice: the first quit prompt is cancelled
                // and the second is submitted, which should land on the course details.
                string output = session.LogIn(Phone, Then(s_ToTheClass, "tree View/BeInClassWelCome", "until View/BeInClassMain 6", "wait 1",
                    "tree View/BeInClassGuide", "click View/BeInClassGuide/know", "wait 2", "tree View", "click View/BeInClassMain/BtnBack",
                    "until View/BeInClassQuitTip 3", "click View/BeInClassQuitTip/cancel", "wait 0.5", "tree View", "click View/BeInClassMain/BtnBack",
                    "until View/BeInClassQuitTip 3", "click View/BeInClassQuitTip/submit", "until View/CourseDetial 5"));

                // The welcome countdown is expected to read 3 when the welcome tree is dumped.
                Assert.Contains("title [GTextField] \"3\"", output);
                Assert.Contains("shown View/BeInClassMain", output);
                Assert.Contains("know [GButton] \"Got it\"", output);
                // Taken from the guide's dismiss click on, so the guide tree printed before it
                // cannot satisfy the checks below.
                string room = output.Substring(output.IndexOf("clicked View/BeInClassGuide/know"));
                Assert.DoesNotContain("BeInClassGuide [", room);
                Assert.Contains("BeInClassMain [GComponent] ClassStateCtr=1", room);
                // The waiting-room countdown may read 0 or 1 depending on when the tree is
                // printed, so the pattern accepts either digit.
                Assert.Matches("time2 \\[GTextField\\] \"[01]\"", room);
                Assert.Contains("Live_0 [UILiveStream] isMe=1 isSow=0 RankCtr=0 LiveCtr=1", room);
                // Everything after the cancel click. The next check stops at the first end of a
                // tree dump, which belongs to the dump taken right after cancelling, before the
                // second back press brings the prompt up again.
                string stayed = room.Substring(room.IndexOf("clicked View/BeInClassQuitTip/cancel"));
                Assert.Contains("BeInClassMain [GComponent]", stayed);
                Assert.DoesNotContain("BeInClassQuitTip [", stayed.Substring(0, stayed.IndexOf("end tree")));
                Assert.Contains("shown View/CourseDetial", stayed);
                // Spaces and line breaks are stripped so the match does not depend on how the
                // state file is indented; student 1001 must be saved as the group's only member.
                Assert.Contains("\"Members\":[1001]", File.ReadAllText(session.StatePath).Replace(" ", "").Replace("\n", "").Replace("\r", ""));
            }
        }

        [Fact]
        public void SpeechScoreAndTheRightAnswerEarnThreeStarsEachAndFirstRankAndALostServerShowsNoNetwork()
        {
            string folder = Path.Combine(Path.GetTempPath(), "melnera-class-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The lesson started 30 s before the level is chosen and runs a 20 s cycle: speaking
            // at 2, 22, 42 … for 6 s, and a question at 9, 29, 49 … for 5 s.
            string seed = WriteSeed(folder, -30, 20, false, ("Speaking", 0, 6), ("Question", 7, 5));
            using (PlayerSession session = new PlayerSession("1.0", "--seed", seed))
            {
                // Passes the default full-volume recording to the player as its microphone input.
                session.PlayerArgs = new[] { "--mic", WriteSpeech(folder) };
                // Only chooses the level and reaches the home page; the class itself is entered by
                // the Play below.
                session.LogIn(Phone, s_ToTheClass[..5]);
                // Tied to the one 'wait 0.3' command, near the end of the script, so the server
                // goes down only after the stars and rank have been dumped; the down slice below
                // starts at that same line.
                session.StopServerAt = "waited 0.3";
                string output = session.Play(Then(s_BackInClass, "until View/BeInClassMain/Speaking 25", "until View/BeInClassMain/Question 15",
                    "click View/BeInClassMain/Question/A_B", "until View/BeInClassMain/Result 10", "tree View/BeInClassMain/Result", "wait 2.5", "tree View/BeInClassMain/StarItem",
                    "tree View/BeInClassMain/Live_0", "wait 0.3", "until Loading/Loading/NotReachTxt 12", "tree Loading"));

                // Every seeded question has answer B, and the script clicks A_B, so this answer is
                // the right one.
                Assert.Contains("RightB [GTextField] \"Right answer: B\"", output);
                // Answering B puts the student's own head, marked selfCtr=1, first in list B.
                Assert.Matches("HeadLstB \\[GList\\]\\s+0:HeadItem \\[GComponent\\] selfCtr=1", output);
                // 3 stars for the speech plus 3 for the right answer gives 6.
                Assert.Matches("StarItem \\[UITopItem\\]\\s+title \\[GTextField\\] \"6\"", output);
                // With no classmate in the group, the student holds the only stars and ranks
                // first.
                Assert.Contains("Live_0 [UILiveStream] isMe=1 isSow=0 RankCtr=1", output);
                Assert.Contains("StarNum [GTextField] \"6\"", output);
                JsonNode state = JsonNode.Parse(File.ReadAllText(session.StatePath));
                // A question met before the speaking item (joined between the two) stays unanswered: 0 stars.
                Assert.Matches("^(0,)?3,3$", string.Join(",", state["Answers"].AsArray().Select(a => (int)a["Stars"])));
                string down = output.Substring(output.IndexOf("waited 0.3"));
                // After the stop, the loading view must switch to its no-network tip state and
                // show the message.
                Assert.Contains("Loading [GComponent] TipCtr=3", down);
                Assert.Contains("NotReachTxt [GTextField] \"No network. Please check your connection.\"", down);
            }
            Directory.Delete(folder, true);
        }

        // A classmate (Amy) shares the group. Speech scored about 68 gives 2 stars, a wrong answer 1, none 0; with no stars
        // anywhere both rank 0, then Lily is first and Amy second; Amy's tile mutes and hides, and shown again stays muted.
        [Fact]
        public void LowSpeechScoreWrongAndMissingAnswersGiveTheirStarsAndRankFollowsStars()
        {
            string folder = Path.Combine(Path.GetTempPath(), "melnera-class-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // A 16 s cycle with speaking at 2, 18, 34 … for 4 s and questions at 7, 23, 39 … for 5
            // s; the classmate flag puts student 1003 in group 9000 beforehand.
            string seed = WriteSeed(folder, -30, 16, true, ("Speaking", 0, 4), ("Question", 5, 5));
            using (PlayerSession session = new PlayerSession("1.0", "--seed", seed))
            {
                session.PlayerArgs = new[] { "--mic", WriteSpeech(folder, 14000, 3000) };
                session.LogIn(Phone, s_ToTheClass[..5]);
                // Dumps both tiles, then works the classmate tile: open its controls, press voice,
                // open again and dump, press video and dump, press n31, open again and dump only
                // the voice button. After that it answers the next question wrong with A, lets the
                // following one go unanswered and dumps both tiles.
                string output = session.Play(Then(s_BackInClass, "wait 1", "tree View/BeInClassMain/Live_0", "tree View/BeInClassMain/Live_1",
                    "click View/BeInClassMain/Live_1/openBtn", "click View/BeInClassMain/Live_1/voiceBtn",
                    "click View/BeInClassMain/Live_1/openBtn", "tree View/BeInClassMain/Live_1", "click View/BeInClassMain/Live_1/vidioBtn", "tree View/BeInClassMain/Live_1",
                    "click View/BeInClassMain/Live_1/n31", "click View/BeInClassMain/Live_1/openBtn", "tree View/BeInClassMain/Live_1/voiceBtn",
                    "until View/BeInClassMain/Question 17", "click View/BeInClassMain/Question/A_A", "until View/BeInClassMain/Result 10",
                    "until View/BeInClassMain/Question 17", "until View/BeInClassMain/Result 10", "wait 1",
                    "tree View/BeInClassMain/Live_0", "tree View/BeInClassMain/Live_1"));

                // The script clicks A_A once, so parts[0] holds everything before any answer and
                // parts[1] everything after.
                string[] parts = output.Split("clicked View/BeInClassMain/Question/A_A");
                // [^!]* spans the lines between the two tile dumps; before anyone has stars, both
                // tiles rank 0.
                Assert.Matches("Live_0 \\[UILiveStream\\] isMe=1 isSow=0 RankCtr=0[^!]*Live_1 \\[UILiveStream\\] isMe=0 isSow=0 RankCtr=0", parts[0]);
                // Expected in a classmate-tile dump taken before the video button is pressed, so
                // isVidio is still 0.
                Assert.Contains("isSow=1 RankCtr=0 LiveCtr=0 Self=0 isVidio=0", parts[0]);
                Assert.Contains("voiceBtn [GButton] \"Mute\" c1=1 content=1", parts[0]);
                // After vidioBtn the tile is expected at LiveCtr=2 and isVidio=1.
                Assert.Contains("Live_1 [UILiveStream] isMe=0 isSow=0 RankCtr=0 LiveCtr=2 Self=0 isVidio=1", parts[0]);
                // The path-prefixed line comes only from the final dump of voiceBtn alone, after
                // n31 and another open, so the mute has to survive hiding and showing the tile.
                Assert.Contains("View/BeInClassMain/Live_1/voiceBtn [GButton] \"Mute\" c1=1 content=1", parts[0]);
                JsonNode state = JsonNode.Parse(File.ReadAllText(session.StatePath));
                JsonArray answers = state["Answers"].AsArray();
                // Each answer becomes Type:Stars, with :Reply added for type 2. The expected order
                // is an optional earlier type-1 item with 2 stars, the wrong A with 1, the next
                // type-1 item with 2, and the unanswered question with 0 and the reply text given
                // in the pattern.
                Assert.Matches("^(1:2 )?2:1:A 1:2 2:0:未做答$", string.Join(" ", answers.Select(a => a["Type"] + ":" + a["Stars"] + ((int)a["Type"] == 2 ? ":" + a["Reply"] : ""))));
                // By now the student has stars and the classmate has none, so the ranks split into
                // 1 and 2.
                Assert.Contains("Live_0 [UILiveStream] isMe=1 isSow=0 RankCtr=1", parts[1]);
                Assert.Contains("Live_1 [UILiveStream] isMe=0 isSow=0 RankCtr=2", parts[1]);
            }
            Directory.Delete(folder, true);
        }

        // Hello Friends taken yesterday with 3 stars, questions at 6 s and 22 s: the replay shows riewlesson's stars, pauses
        // and plays, scores a wrong answer 1 and the right one 3 locally, and after the first drill a tap brings the hidden
        // play bar back, whose seek to 27 snaps to 20, just before the second drill.
        [Fact]
        public void ReplayShowsTheLessonStarsPausesSnapsASeekBeforeADrillAndScoresDrillsLocally()
        {
            string folder = Path.Combine(Path.GetTempPath(), "melnera-class-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string seedPath = WriteSeed(folder, 0, 16, false, ("Question", 4, 5));
            JsonNode seed = JsonNode.Parse(File.ReadAllText(seedPath));
            // The seed gets a token matching the prefs written below, no cards, a booking for
            // lesson 101 taken yesterday, group 9000 holding student 1001, and one earlier answer
            // worth 3 stars, so the lesson can be opened from the review list.
            seed["Students"][0]["Token"] = "tok1001";
            seed["Students"][0]["Cards"] = new JsonArray();
            seed["Bookings"] = JsonNode.Parse("[{\"Id\":7001,\"StuId\":1001,\"LessonId\":101,\"Taken\":true,\"Start\":\"" + DateTime.Now.AddDays(-1).ToString("s") + "\"}]");
            seed["Groups"] = JsonNode.Parse("[{\"Id\":9000,\"LessonId\":101,\"Key\":\"L101G9000\",\"Members\":[1001]}]");
            seed["Answers"] = JsonNode.Parse("[{\"StuId\":1001,\"LessonId\":101,\"GroupKey\":\"L101G9000\",\"Type\":2,\"Order\":1,\"Reply\":\"B\",\"Stars\":3}]");
            File.WriteAllText(seedPath, seed.ToJsonString());
            using (PlayerSession session = new PlayerSession("1.0", "--seed", seedPath))
            {
                // Writing the token and phone into the player's prefs before Play lets the run
                // skip the login screens.
                File.WriteAllText(Path.Combine(session.DataPath, "PlayerPrefs.json"), "{\"Token\":\"tok1001\",\"PhoneNumber\":\"" + Phone + "\"}");
                string bar = "tree View/BeInClassMain/PlayBar/PlayBarSlider", main = "View/BeInClassMain/";
                string output = session.Play("until View/HomePage 40", "wait 1", "page View/HomePage/ReviewCtr 1", "wait 1", "click View/HomePage/ReviewCourseLst/0",
                    "until View/CourseDetial 5", "wait 1", "click View/CourseDetial/BtnStart", "until View/BeInClassWelCome 5", "click View/BeInClassWelCome/timer",
                    "until View/BeInClassMain 3", "wait 0.5", "click " + main + "PlayBar/PauseBtn", bar, "wait 2", "tree " + main + "PlayBar", "click " + main + "PlayBar/PlayBtn",
                    "tree " + main + "Teacher/star", "until " + main + "Question 10", "click " + main + "Question/A_A", "until " + main + "Result 10", "tree " + main + "Result",
                    "wait 2", "tree " + main + "StarItem", "click " + main + "PlayBar", "slide " + main + "PlayBar/PlayBarSlider 27", "click " + main + "PlayBar/PlayBtn",
                    "until " + main + "Question 5", "click " + main + "Question/A_B", "until " + main + "Result 10", "wait 2", "tree " + main + "StarItem");

                // The slider value is printed by the dump right after pausing and again by the
                // PlayBar dump 2 s later; equal values show that playback stayed paused.
                MatchCollection paused = Regex.Matches(output, "PlayBarSlider \\[GSlider\\] value=(\\d+)");
                Assert.Equal(paused[0].Groups[1].Value, paused[1].Groups[1].Value);
                Assert.Contains("PlayBar [GComponent] PlayBarCtr=1", output);
                Assert.Contains("star [GTextField] \"Stars earned: 3\"", output);
                // The wrong answer A places the student's own head in list A.
                Assert.Matches("HeadLstA \\[GList\\]\\s+0:HeadItem \\[GComponent\\] selfCtr=1", output);
                // The wrong first answer gives 1 star, then the right B adds 3, for 4.
                Assert.Matches("StarItem \\[UITopItem\\]\\s+title \\[GTextField\\] \"1\"[\\s\\S]*StarItem \\[UITopItem\\]\\s+title \\[GTextField\\] \"4\"", output);
                Assert.Contains("slid View/BeInClassMain/PlayBar/PlayBarSlider 20", output);
                // Pressing play after the seek must lead straight to the second question, with
                // nothing else printed in between.
                Assert.Matches("slid [^\n]*\\s+clicked [^\n]*PlayBtn\\s+shown View/BeInClassMain/Question", output);
                JsonNode state = JsonNode.Parse(File.ReadAllText(session.StatePath));
                // Only the seeded answer is in the state, so the replay's two answers were scored
                // without being saved.
                Assert.Single(state["Answers"].AsArray());
                // The replay marks the booking as read.
                Assert.True((bool)state["Bookings"][0]["Read"]);
            }
            Directory.Delete(folder, true);
        }

        // The seed with the first lesson starting offset seconds after the level is chosen, ten minutes long, and the
        // cycle's items (type, second in the cycle, duration) every period seconds from second 2; with Amy in its group.
        private static string WriteSeed(string folder, int offset, int period, bool classmate, params (string Type, int At, int Duration)[] cycle)
        {
            JsonNode seed = PlayerSession.ReadSeed();
            seed["FirstLessonOffsetSeconds"] = offset;
            foreach (JsonNode lesson in seed["Lessons"].AsArray())
            {
                lesson["Duration"] = 600;
            }
            JsonArray items = new JsonArray();
            // Cycles start at 2, 2 + period, … while below 580; with period 20 that makes 29
            // cycles, the last at 562, ahead of the ending at 590.
            for (int start = 2; start < 580; start += period)
            {
                foreach ((string type, int at, int duration) in cycle)
                {
                    // Every item carries the same text, style and answer B, so the right answer to
                    // any question is B.
                    items.Add(new JsonObject { ["Type"] = type, ["Start"] = start + at, ["Duration"] = duration, ["Audio_Text"] = "Hello, my name is Lily",
                        ["Question_Style"] = "A", ["Question_Title"] = "Hello?", ["Question_Answer"] = "B" });
                }
            }
            if (classmate)
            {
                // Replaces the seed's groups with group 9000 for lesson 101, whose member is 1003.
                seed["Groups"] = JsonNode.Parse("[{\"Id\":9000,\"LessonId\":101,\"Key\":\"L101G9000\",\"Members\":[1003]}]");
            }
            // The ending runs from 590 to 595 s, inside the 600 s lessons.
            items.Add(new JsonObject { ["Type"] = "Ending", ["Start"] = 590, ["Duration"] = 5 });
            seed["Interactions"] = items;
            string path = Path.Combine(folder, "seed.json");
            File.WriteAllText(path, seed.ToJsonString());
            return path;
        }

        // Six seconds of noise, 16 kHz mono 16-bit, voiced samples of each second up to loud: by default the speech
        // stand-in scores it 100; 14000 samples up to 3000 score about 68 over a 2 s recording.
        private static string WriteSpeech(string folder, int voiced = 16000, int loud = 12000)
        {
            // Uses fixed seed 1, so the recording is identical on every run.
            Random random = new Random(1);
            // Builds 96000 samples. In each second of 16000, the first voiced samples are random
            // in [-loud, loud) and the rest are silent; voiced 14000 leaves 2000 silent samples
            // per second.
            short[] samples = Enumerable.Range(0, 16000 * 6).Select(i => (short)(i % 16000 < voiced ? random.Next(-loud, loud) : 0)).ToArray();
            return PlayerSession.WriteWav(Path.Combine(folder, "speech.wav"), samples);
        }
    }
}
