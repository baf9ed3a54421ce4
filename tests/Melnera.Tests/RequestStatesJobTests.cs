using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Melnera.Tests
{
    public class RequestStatesJobTests
    {
        private const string Phone = "13800000002";

        // Tom (1002, no card) on two devices: the first holds the token "tok1002" of the seed, the second logs in by SMS
        // code, which replaces that token on the server.
        [Fact]
        public void LoadingShowsWhileMarkedRequestsRunThenLogInAgainAfterASecondLoginAndNotReachableWhenTheServerStops()
        {
            JsonObject seed = PlayerSession.ReadSeed();
            seed["Students"][1]["Token"] = "tok1002";
            string seedPath = Path.GetTempFileName();
            File.WriteAllText(seedPath, seed.ToJsonString());
            using (PlayerSession session = new PlayerSession("1.0", "--seed", seedPath))
            {
                File.Delete(seedPath);
                File.WriteAllText(Path.Combine(session.DataPath, "PlayerPrefs.json"), "{\"Token\":\"tok1002\",\"PhoneNumber\":\"" + Phone + "\",\"Agreement\":1}");
                string second = Path.Combine(session.DataPath, "..", "second");
                Directory.CreateDirectory(second);
                File.WriteAllText(Path.Combine(second, "PlayerPrefs.json"), "{\"Agreement\":1}");

                // 1. The home page's marked requests show the Loading view until their replies come.
                string first = session.Play("until View/HomePage 40", "tree Loading", "wait 1.5", "tree Loading");
                string[] trees = first.Split("end tree");
                Assert.Contains("Loading [GComponent] TipCtr=1", trees[0]);
                Assert.Contains("\"Loading...\"", trees[0]);
                Assert.DoesNotContain("TipCtr", trees[1]);

                // 2. On the second device: a reply that is not 20000 shows its message; the right code logs in.
                session.PlayerArgs = new[] { "--data", second };
                session.Play("until View/Login 40", "type View/Login/PhoneNumInput " + Phone, "click View/Login/CheckBtn", "wait 1");
                string code = Regex.Match(session.ServerOutput, "SMS " + Phone + @" (\d{4})").Groups[1].Value;
                string login = session.Play("until View/Login 40", "type View/Login/PhoneNumInput " + Phone,
                    "type View/Login/CheckCodeInput " + (code == "1111" ? "2222" : "1111"), "click View/Login/LoginBtn", "wait 1", "tree System",
                    "type View/Login/CheckCodeInput " + code, "click View/Login/LoginBtn", "until View/HomePage 10");
                Assert.Contains("The verification code is wrong or has expired", login);
                Assert.Contains("shown View/HomePage", login);

                // The first device's token is no longer taken: "log in again", whose button clears it and opens Login.
                session.PlayerArgs = new string[0];
                string again = session.Play("until Loading/Loading/SureBtn 40", "tree Loading", "click Loading/Loading/SureBtn", "until View/Login 5");
                Assert.Contains("Loading [GComponent] TipCtr=4", again);
                Assert.Contains("\"Your account has logged in on another device. Please log in again.\"", again);
                Assert.Contains("shown View/Login", again);
                Assert.Contains("\"Token\": \"\"", File.ReadAllText(Path.Combine(session.DataPath, "PlayerPrefs.json")));

                // 3. The server stops under the second device: once the device has seen the network go, a marked
                // request ends in the not-reachable state, whose button returns to the home page.
                session.PlayerArgs = new[] { "--data", second };
                session.StopServerAt = "waited 1.25";
                string down = session.Play("until View/HomePage 40", "wait 1.25", "wait 2.5", "click View/HomePage/ReviewBtn", "wait 1", "tree Loading",
                    "click Loading/Loading/SureBtn", "until View/HomePage 5");
                Assert.Matches("Loading \\[GComponent\\] TipCtr=3\\s+NotReachTxt \\[GTextField\\] \"No network. Please check your connection.\"\\s+SureBtn", down);
                Assert.Matches("clicked Loading/Loading/SureBtn\\s+shown View/HomePage", down);
            }
        }
    }
}
