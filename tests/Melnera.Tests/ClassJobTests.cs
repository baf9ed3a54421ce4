using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Melnera.Tests
{
    public class ClassJobTests
    {
        private const string Phone = "13800000001";

        private static readonly string[] s_ToTheClass = { "until View/SelectCourse 20", "click View/SelectCourse/SelectStuAgeLst/2",
            "click View/SelectCourse/SelectSchAgeLst/1", "click View/SelectCourse/StartBtn", "until View/HomePage 10", "wait 1",
            "click View/HomePage/CourseLst/0", "until View/CourseDetial 5", "wait 1", "click View/CourseDetial/BtnStart", "until View/BeInClassWelCome 5" };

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
                string output = session.LogIn(Phone, Then(s_ToTheClass, "tree View/BeInClassWelCome", "until View/BeInClassMain 6", "wait 1",
                    "tree View/BeInClassGuide", "click View/BeInClassGuide/know", "wait 2", "tree View", "click View/BeInClassMain/BtnBack",
                    "until View/BeInClassQuitTip 3", "click View/BeInClassQuitTip/cancel", "wait 0.5", "tree View", "click View/BeInClassMain/BtnBack",
                    "until View/BeInClassQuitTip 3", "click View/BeInClassQuitTip/submit", "until View/CourseDetial 5"));

                Assert.Contains("title [GTextField] \"3\"", output);
                Assert.Contains("shown View/BeInClassMain", output);
                Assert.Contains("know [GButton] \"Got it\"", output);
                string room = output.Substring(output.IndexOf("clicked View/BeInClassGuide/know"));
                Assert.DoesNotContain("BeInClassGuide [", room);
                Assert.Contains("BeInClassMain [GComponent] ClassStateCtr=1", room);
                Assert.Matches("time2 \\[GTextField\\] \"[01]\"", room);
                Assert.Contains("Live_0 [UILiveStream] isMe=1 isSow=0 RankCtr=0 LiveCtr=1", room);
                string stayed = room.Substring(room.IndexOf("clicked View/BeInClassQuitTip/cancel"));
                Assert.Contains("BeInClassMain [GComponent]", stayed);
                Assert.DoesNotContain("BeInClassQuitTip [", stayed.Substring(0, stayed.IndexOf("end tree")));
                Assert.Contains("shown View/CourseDetial", stayed);
                Assert.Contains("\"Members\":[1001]", File.ReadAllText(session.StatePath).Replace(" ", "").Replace("\n", "").Replace("\r", ""));
            }
        }

        [Fact]
        public void SpeechScoreAndTheRightAnswerEarnThreeStarsEachAndFirstRank()
        {
            string folder = Path.Combine(Path.GetTempPath(), "melnera-class-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string seed = WriteSeed(folder);
            using (PlayerSession session = new PlayerSession("1.0", "--seed", seed))
            {
                session.PlayerArgs = new[] { "--mic", WriteSpeech(folder) };
                session.LogIn(Phone, s_ToTheClass[0], s_ToTheClass[1], s_ToTheClass[2], s_ToTheClass[3], s_ToTheClass[4]);
                string output = session.Play("until View/HomePage 40", "wait 1", "click View/HomePage/CourseLst/0", "until View/CourseDetial 5", "wait 1",
                    "click View/CourseDetial/BtnStart", "until View/BeInClassWelCome 5", "click View/BeInClassWelCome/timer", "until View/BeInClassMain 3",
                    "until View/BeInClassMain/Speaking 25", "until View/BeInClassMain/Question 15", "click View/BeInClassMain/Question/A_B",
                    "until View/BeInClassMain/Result 10", "tree View/BeInClassMain/Result", "wait 2.5", "tree View/BeInClassMain/StarItem",
                    "tree View/BeInClassMain/Live_0");

                Assert.Contains("RightB [GTextField] \"Right answer: B\"", output);
                Assert.Matches("HeadLstB \\[GList\\]\\s+0:HeadItem \\[GComponent\\] selfCtr=1", output);
                Assert.Matches("StarItem \\[UITopItem\\]\\s+title \\[GTextField\\] \"6\"", output);
                Assert.Contains("Live_0 [UILiveStream] isMe=1 isSow=0 RankCtr=1", output);
                Assert.Contains("StarNum [GTextField] \"6\"", output);
                JsonNode state = JsonNode.Parse(File.ReadAllText(session.StatePath));
                Assert.Equal("3,3", string.Join(",", state["Answers"].AsArray().Select(a => (int)a["Stars"])));
            }
            Directory.Delete(folder, true);
        }

        // The seed with the first lesson started half a minute before the level is chosen, ten minutes long, and a
        // speaking item and a question every 20 s, so a class joined at any moment meets both soon.
        private static string WriteSeed(string folder)
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Melnera.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            JsonNode seed = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "stubs", "Server", "seed.json")));
            seed["FirstLessonOffsetSeconds"] = -30;
            foreach (JsonNode lesson in seed["Lessons"].AsArray())
            {
                lesson["Duration"] = 600;
            }
            JsonArray items = new JsonArray();
            for (int start = 2; start < 580; start += 20)
            {
                items.Add(new JsonObject { ["Type"] = "Speaking", ["Start"] = start, ["Duration"] = 6, ["Audio_Text"] = "Hello, my name is Lily" });
                items.Add(new JsonObject { ["Type"] = "Question", ["Start"] = start + 7, ["Duration"] = 5, ["Question_Style"] = "A", ["Question_Title"] = "Hello?", ["Question_Answer"] = "B" });
            }
            items.Add(new JsonObject { ["Type"] = "Ending", ["Start"] = 590, ["Duration"] = 5 });
            seed["Interactions"] = items;
            string path = Path.Combine(folder, "seed.json");
            File.WriteAllText(path, seed.ToJsonString());
            return path;
        }

        // Six seconds of loud noise, 16 kHz mono 16-bit: the speech stand-in scores it 100.
        private static string WriteSpeech(string folder)
        {
            string path = Path.Combine(folder, "speech.wav");
            Random random = new Random(1);
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                int samples = 16000 * 6;
                w.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
                w.Write(36 + samples * 2);
                w.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(16000);
                w.Write(32000);
                w.Write((short)2);
                w.Write((short)16);
                w.Write(System.Text.Encoding.ASCII.GetBytes("data"));
                w.Write(samples * 2);
                for (int i = 0; i < samples; i++)
                {
                    w.Write((short)random.Next(-12000, 12000));
                }
            }
            return path;
        }
    }
}
