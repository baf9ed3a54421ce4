/*
 * Logs a seed student in and goes through the settings view. In that run it moves both sliders,
 * flips the device-check switch, opens About with its update link, both agreement texts and the
 * device check, and then returns home. A second start must show the stored values and logs out
 * with LoginBtn, and the stored preferences are then read from PlayerPrefs.json. A third start
 * must open at Login, not the home page.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Melnera.Tests
{
    public class SettingsJobTests
    {
        private const string Phone = "13800000002";

        /// <summary>
        /// One run changes the settings, the next one checks what was stored and logs out, and the
        /// last checks the start after logout.
        /// </summary>
        [Fact]
        public void SettingsStoreTheVolumesAndSwitchOpenAboutAndAgreementsAndLogOut()
        {
            using (PlayerSession session = new PlayerSession())
            {
                string first = session.LogIn(Phone, "until View/HomePage 20", "click View/HomePage/SetBtn", "until View/Setting 5", "tree View/Setting",
                    "slide View/Setting/MusicSlider 30", "slide View/Setting/UIMusicSlider 80", "click View/Setting/CheckSetBtn", "tree View/Setting/CheckSetBtn",
                    "click View/Setting/AboutUsBtn", "until Window/AboutUS 5", "tree Window/AboutUS", "click Window/AboutUS/ToUpdateBtn", "click Window/AboutUS/SureBtn",
                    "click View/Setting/AgreePrivacyBut", "until View/HorizontalAgree 5", "tree View/HorizontalAgree", "click View/HorizontalAgree/backbtn",
                    "until View/Setting 5", "click View/Setting/AgreementBtn", "until View/HorizontalAgree 5", "tree View/HorizontalAgree", "click View/HorizontalAgree/backbtn",
                    "until View/Setting 5", "click View/Setting/CheckBtn", "until Window/DevicePro 5", "tree Window/DevicePro", "click Window/DevicePro/CloseBtn", "wait 0.5",
                    "click View/Setting/CloseBtn", "until View/HomePage 5");

                // 50 and 70 are the values a fresh data folder shows, taken before the slides to
                // 30 and 80.
                Assert.Contains("MusicSlider [GSlider] value=50", first);
                Assert.Contains("UIMusicSlider [GSlider] value=70", first);
                Assert.Contains("VersionTxt [GTextField] \"Version 1.0\"", first);
                Assert.Contains("View/Setting/CheckSetBtn [GButton] button=1", first);
                // ToUpdateBtn followed by SureBtn opens the store page.
                Assert.Contains("OpenURL market://details?id=com.melnera.client", first);
                // AgreePrivacyBut opens contentCtr=1 and AgreementBtn contentCtr=0, in that order,
                // and backbtn returns to Setting after each.
                Assert.Matches(@"HorizontalAgree \[GComponent\] contentCtr=1[\s\S]*shown View/Setting[\s\S]*HorizontalAgree \[GComponent\] contentCtr=0[\s\S]*shown View/Setting", first);
                Assert.Contains("DevicePro [GComponent] DeviceCtr=0 isShow=1", first);
                Assert.Matches(@"shown View/Setting[\s\S]*shown View/HomePage", first);

                string second = session.Play("until View/HomePage 40", "click View/HomePage/SetBtn", "until View/Setting 5", "tree View/Setting",
                    "click View/Setting/LoginBtn", "until View/Login 5");

                // Values from the last run, read back from the data folder.
                Assert.Contains("MusicSlider [GSlider] value=30", second);
                Assert.Contains("UIMusicSlider [GSlider] value=80", second);
                Assert.Contains("CheckSetBtn [GButton] button=1", second);
                Assert.Contains("shown View/Login", second);
                string prefs = File.ReadAllText(Path.Combine(session.DataPath, "PlayerPrefs.json"));
                // The stored file is indented JSON; the slide to 30 is stored as 0.3, and the
                // logout left Token empty.
                Assert.Contains("\"DeviceProSwitch\": 0,", prefs);
                Assert.Contains("\"Setting.MusicVolume\": 0.3,", prefs);
                Assert.Contains("\"Token\": \"\"", prefs);

                string third = session.Play("until View/Login 40", "wait 2", "tree View");

                // The leading spaces match Login as a child line within the View tree.
                Assert.Contains("  Login [GComponent]", third);
                Assert.DoesNotContain("HomePage", third);
            }
        }
    }
}
