/*
 * Exercises the web request, microphone and orientation utilities through GameEntry inside the
 * single UtilityLayer, whose HTTP listener answers each path with the reply set for it or a 404.
 * Registrations, the token and the orientation are shared by every test in the process, so each
 * test removes what it registers or puts things back as it found them. The tests wait in frames:
 * they step until a callback fires, then run a few more frames so that any wrong extra callbacks
 * would also have arrived.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UtilityModule;
using Xunit;

namespace Melnera.Tests
{
    public class WebRequestUtilityTests
    {
        /// <summary>
        /// The property names are lowercase to match the JSON keys that ToData reads into them.
        /// </summary>
        private class TokenHolder
        {
            public string token { get; set; }
            public int id { get; set; }
        }

        /// <summary>
        /// Reading Instance starts the layer, its listener and the game entry once, before any test
        /// in the class uses them.
        /// </summary>
        private readonly UtilityLayer m_Layer = UtilityLayer.Instance;

        [Fact]
        public void GetFillsPlaceholdersAndRoutesTheReplyToEachListenerOfItsPath()
        {
            // Pack(7) fills {stuId}, so the request goes to /student/user/getstuinfo/7. The
            // reply's data {"stars":3} becomes a dictionary, and the first listener records
            // "/student/user/getstuinfo/{stuId} ok 3", because the id passed back is the
            // registered template.
            const string stuInfo = "/student/user/getstuinfo/{stuId}";
            const string week = "/student/user/getweek/{stuId}";
            m_Layer.Reply("/student/user/getstuinfo/7", "{\"code\":20000,\"message\":\"ok\",\"data\":{\"stars\":3}}");
            var got = new List<string>();
            // The first listener lets go of its path in its callback: the one after it still gets the reply.
            UtilityModuleAction<bool, ResponseInfo, string> onInfo = null;
            onInfo = (success, info, id) =>
            {
                got.Add(id + (success ? " ok " : " fail ") + info.ToData<Dictionary<string, int>>()["stars"]);
                GameEntryWeb.UnRegisterWebRequest(stuInfo, onInfo);
            };
            UtilityModuleAction<bool, ResponseInfo, string> onInfoToo = (success, info, id) => got.Add("too");
            UtilityModuleAction<bool, ResponseInfo, string> onWeek = (success, info, id) => got.Add("week");
            GameEntryWeb.RegisterWebRequest(stuInfo, onInfo);
            GameEntryWeb.RegisterWebRequest(stuInfo, onInfoToo);
            GameEntryWeb.RegisterWebRequest(week, onWeek);

            GameEntryWeb.Get(stuInfo, UtilityExtension.Pack(7));

            // The two extra frames give onInfoToo, and a wrongly routed onWeek, time to run before
            // the list is checked.
            Assert.True(UtilityLayer.FramesUntil(() => got.Count > 0));
            UtilityLayer.Frames(2);
            // Registrations are cleared before the asserts, so a failing assert leaves no listener
            // behind for later tests.
            GameEntryWeb.UnRegisterWebRequest(stuInfo);
            GameEntryWeb.UnRegisterWebRequest(week);
            Assert.True(m_Layer.WasRequested("/student/user/getstuinfo/7"));
            // There is no "week" entry, so only the listeners of the requested path ran. "too"
            // follows even though the first listener unregistered itself while the callbacks were
            // being sent.
            Assert.Equal(new[] { stuInfo + " ok 3", "too" }, got);
        }

        [Fact]
        public void ToDataTakesANewTokenAndKeepsItInTheSettings()
        {
            // Starting from a known token lets the next asserts show that ToData replaced it.
            GameEntryWeb.UpdateToken("old");
            // The response is built by hand, so no request is made; 20000 is the same code that
            // the listener replies in the other test carry.
            var data = new ResponseInfo { code = 20000, data = Newtonsoft.Json.Linq.JToken.Parse("{\"token\":\"fresh\",\"id\":5}") };

            TokenHolder holder = data.ToData<TokenHolder>();

            Assert.Equal(5, holder.id);
            Assert.Equal("fresh", GameEntryWeb.Token);
            Assert.Equal("fresh", melnera.GameEntry.Setting.GetString("Token"));

            // An empty token in the reply leaves the one in use.
            new ResponseInfo { code = 20000, data = Newtonsoft.Json.Linq.JToken.Parse("{\"token\":\"\"}") }.ToData<TokenHolder>();
            Assert.Equal("fresh", GameEntryWeb.Token);
        }

        [Fact]
        public void AFailureReachesOnlyTheListenerOfItsOwnPath()
        {
            // No reply is set for quescommitjson, so the listener returns 404. That failure must
            // reach only its own listener, even though its path starts with the other one.
            const string ques = "/student/lesson/quescommit";
            const string quesJson = "/student/lesson/quescommitjson";
            var got = new List<string>();
            UtilityModuleAction<bool, ResponseInfo, string> onQues = (success, info, id) => got.Add("ques " + success);
            UtilityModuleAction<bool, ResponseInfo, string> onQuesJson = (success, info, id) => got.Add("json " + success);
            // Filling the places other tests freed keeps the two keys in the order they are registered.
            for (int i = 0; i < 8; i++)
            {
                // The filler paths share onQues but are never requested, so any "ques" entry would
                // mean the failure was sent to the wrong path.
                GameEntryWeb.RegisterWebRequest("/filler/" + i, onQues);
            }
            GameEntryWeb.RegisterWebRequest(ques, onQues);
            GameEntryWeb.RegisterWebRequest(quesJson, onQuesJson);

            GameEntryWeb.PostJson(quesJson, new { lessonId = 1 });

            Assert.True(UtilityLayer.FramesUntil(() => got.Count > 0));
            UtilityLayer.Frames(2);
            GameEntryWeb.UnRegisterWebRequest(ques);
            GameEntryWeb.UnRegisterWebRequest(quesJson);
            // Removing the fillers returns the registrations to what the next test expects.
            for (int i = 0; i < 8; i++)
            {
                GameEntryWeb.UnRegisterWebRequest("/filler/" + i);
            }
            Assert.Equal(new[] { "json False" }, got);
        }

        [Fact]
        public void AFailedImageDownloadCanBeAskedForAgain()
        {
            // DownLoadTexture takes a full URL, not a path relative to the web URL.
            string url = m_Layer.BaseUrl + "/files/img/late.png";
            int failedCalls = 0;
            // No reply is set yet, so this first download gets a 404.
            GameEntryWeb.DownLoadTexture(url, texture => failedCalls++);
            Assert.True(UtilityLayer.FramesUntil(() => m_Layer.WasRequested("/files/img/late.png")));
            // Half a second more for the failure to come back.
            UtilityLayer.FramesUntil(() => false, 0.5);

            // Once a reply exists, the same URL is asked for again. The test expects a new request
            // rather than the earlier failure being reused.
            m_Layer.Reply("/files/img/late.png", "image bytes");
            Texture2D loaded = null;
            GameEntryWeb.DownLoadTexture(url, texture => loaded = texture);

            Assert.True(UtilityLayer.FramesUntil(() => loaded != null));
            // The first callback must not have run, neither on the failure nor when the second
            // download succeeded.
            Assert.Equal(0, failedCalls);
        }

        private static IWebRequestUtility GameEntryWeb
        {
            get { return melnera.GameEntry.webRequest; }
        }
    }

    public class DeviceProUtilityTests
    {
        private readonly UtilityLayer m_Layer = UtilityLayer.Instance;

        private static float PeakLevel(string wav)
        {
            EngineHost.MicrophoneWav = wav;
            // Starting at -1 means a run in which the callback never fires fails both range checks
            // below.
            float peak = -1;
            IDeviceProUtility devicePro = melnera.GameEntry.devicePro;
            Assert.True(devicePro.StartMicrophoneDetection(2));
            devicePro.UpdateFrameMicOutData(level => peak = System.Math.Max(peak, level));
            System.Threading.Thread.Sleep(100);
            UtilityLayer.Frames(10);
            devicePro.StopMicrophoneDetection();
            // Clearing the source keeps later tests from reading this recording.
            EngineHost.MicrophoneWav = null;
            return peak;
        }

        [Fact]
        public void MicrophoneLevelIsThePeakOfTheRecordedSamples()
        {
            string wav = Path.Combine(EngineHost.DataPath, "half.wav");
            // Each sample is ±0.5·32767 = ±16383.5, which the cast truncates to ±16383. The
            // expected peak is about 16383/32767 ≈ 0.49998, inside 0.45–0.55.
            PlayerSession.WriteWav(wav, Enumerable.Range(0, 16000).Select(i => (short)(0.5f * short.MaxValue * (i % 2 == 0 ? 1 : -1))).ToArray());

            Assert.InRange(PeakLevel(wav), 0.45f, 0.55f);
            // With no recording the level must be exactly 0, so the callback has to run and report
            // silence.
            Assert.Equal(0f, PeakLevel(null));
        }
    }

    public class OrientationUtilityTests
    {
        private readonly UtilityLayer m_Layer = UtilityLayer.Instance;

        [Fact]
        public void EachSwitchIsInProgressUntilTheScreenHasTurned()
        {
            IOrientationUtility orientation = melnera.GameEntry.orientation;
            bool portrait = orientation.isPortrait;
            // Turning to the other orientation and then back leaves the screen as the test found
            // it.
            foreach (bool turnTo in new[] { !portrait, portrait })
            {
                orientation.SwitchOrientation(turnTo, null, false);

                // Success is false right after each call, and it must become true within
                // FramesUntil's default five seconds.
                Assert.False(orientation.Success);
                Assert.True(UtilityLayer.FramesUntil(() => orientation.Success));
                Assert.Equal(turnTo, orientation.isPortrait);
            }
        }
    }
}
