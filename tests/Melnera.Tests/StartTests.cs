/*
 * Runs the player through PlayerSession scripts and checks the text each Play call returns. It
 * covers a first and then a next start in one session, a start from a copied project that lacks
 * two asset files, and a start where the session is built with version "2.0". Each test asserts
 * only on text that appears or is absent in that output.
 */
using System;
using System.IO;
using Xunit;

namespace Melnera.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReachesLoginAndTheNextStartReadsTheSavedSettings()
        {
            using (PlayerSession session = new PlayerSession())
            {
                // The agreement window is given at most 5 seconds to appear, and the final wait
                // leaves a moment for the click to take effect before the output is returned.
                string first = session.Play("until Splash 20", "click Splash/commBut", "until View/Login 40", "tree View/Login", "until Window/Agreement 5", "click Window/Agreement/btnAgree", "wait 1");

                Assert.Contains("clicked Splash/commBut", first);
                Assert.Contains("shown View/Login", first);
                Assert.Contains("PhoneNumInput [UITextInput]", first);
                Assert.Contains("LoginBtn [GButton]", first);
                Assert.Contains("clicked Window/Agreement/btnAgree", first);

                // A second Play on the same session is the next start; it must reach login and its
                // Window tree must name no Agreement window, so the one agreed to above must not
                // return.
                string second = session.Play("until View/Login 40", "wait 1", "tree Window");

                Assert.Contains("shown View/Login", second);
                Assert.DoesNotContain("Agreement", second);
            }
        }

        [Fact]
        public void ADataTableAndADictionaryThatFailToLoadDoNotHoldTheStartBack()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each run gets its own folder
            // that cannot clash with another.
            string project = Path.Combine(Path.GetTempPath(), "melnera-project-" + Guid.NewGuid().ToString("N"));
            string assets = Path.Combine(PlayerSession.RootPath, "Assets");
            foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
            {
                // Every asset is copied except files ending in RichText.txt or Default.xml, so
                // those two are absent from the copied project.
                if (!file.EndsWith("RichText.txt") && !file.EndsWith("Default.xml"))
                {
                    // The relative path keeps each file's subfolder under the new Assets folder.
                    string copy = Path.Combine(project, "Assets", Path.GetRelativePath(assets, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
            }
            using (PlayerSession session = new PlayerSession())
            {
                // The arguments are set before Play so that this start reads the copied project.
                session.PlayerArgs = new[] { "--project", project };
                string output = session.Play("until View/Login 40");

                Assert.Contains("shown View/Login", output);
            }
            Directory.Delete(project, true);
        }

        [Fact]
        public void ANewerVersionOffersTheUpdateThatOpensTheStoreAndQuits()
        {
            using (PlayerSession session = new PlayerSession("2.0"))
            {
                // When the session is built with "2.0", the output should offer that version, open
                // a URL and quit after ReviseBtn is clicked, and never reach login.
                string output = session.Play("until CheckVersion 40", "tree CheckVersion", "click CheckVersion/ReviseBtn", "wait 1");

                Assert.Contains("New version 2.0 is available", output);
                Assert.Contains("OpenURL ", output);
                Assert.Contains("Quit", output);
                Assert.DoesNotContain("shown View/Login", output);
            }
        }
    }
}
