/*
 * Tests the login screen through PlayerSession on the unchanged seed. The first test agrees in a
 * fresh data folder and opens both agreement texts. It then asks for a code for a phone the seed
 * does not hold and reads that code from the server's output. On a second start it logs in with
 * the code and skips RoleInfo, and a third start must go straight to the home page. The second
 * test types invalid phones and codes and checks each message in its own tree, and that the server
 * sent no SMS.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Melnera.Tests
{
    public class LoginJobTests
    {
        /// <summary>
        /// The number whose login the first test expects to open RoleInfo.
        /// </summary>
        private const string NewPhone = "13900000123";

        [Fact]
        public void ConsentCodeLoginOfANewPhoneOpensRoleInfoAndTheNextStartLogsInByItself()
        {
            using (PlayerSession session = new PlayerSession())
            {
                // "link" and "link 1" open the first and the second link of the agreement text,
                // whose views the tree steps print.
                string first = session.Play("until View/Login 40", "until Window/Agreement 5",
                    "click Window/Agreement/content/link", "until View/HorizontalAgree 5", "tree View/HorizontalAgree", "click View/HorizontalAgree/backbtn",
                    "until Window/Agreement 5", "click Window/Agreement/content/link 1", "until View/HorizontalAgree 5", "tree View/HorizontalAgree",
                    "click View/HorizontalAgree/backbtn", "until Window/Agreement 5", "click Window/Agreement/btnAgree",
                    "type View/Login/PhoneNumInput " + NewPhone, "click View/Login/CheckBtn", "wait 2", "tree", "click View/Login/CheckTipBtn", "wait 0.5", "tree Window/Promp");

                // Checks that the two views come in order: contentCtr=0 with AgreementTxt first,
                // then contentCtr=1 with PrivacyTxt, each right after its backbtn line.
                Assert.Matches("HorizontalAgree \\[GComponent\\] contentCtr=0\\s+backbtn [^\n]*\\s+AgreementTxt [\\s\\S]*HorizontalAgree \\[GComponent\\] contentCtr=1\\s+backbtn [^\n]*\\s+PrivacyTxt ", first);
                Assert.Contains("shown Window/Agreement", first);
                Assert.Contains("ContentTxt [GTextField] \"Please check that the phone number is right, or contact us for help.\"", first);
                Assert.Contains("The verification code has been sent", first);
                // A countdown between 50 and 59 seconds, since the tree is taken a few seconds
                // after the code was sent.
                Assert.Matches(@"textTime \[GTextField\] ""5\ds""", first);
                // If the server printed no code, Value is empty and the length check below fails.
                string code = Regex.Match(session.ServerOutput, "SMS " + NewPhone + @" (\d{4})").Groups[1].Value;
                Assert.Equal(4, code.Length);

                // "tree Window" runs before anything is clicked; the agreement was stored by the
                // first run, so the Agreement window must not be shown.
                string second = session.Play("until View/Login 40", "wait 1", "tree Window",
                    "type View/Login/PhoneNumInput " + NewPhone, "type View/Login/CheckCodeInput " + code, "click View/Login/LoginBtn",
                    "until Window/RoleInfo 10", "click Window/RoleInfo/IgnoreBtn", "until View/HomePage 10");

                Assert.DoesNotContain("Agreement", second);
                Assert.Contains("shown Window/RoleInfo", second);
                Assert.Contains("shown View/HomePage", second);

                // A third start on the same data folder, with no commands beyond waiting for the
                // home page.
                string third = session.Play("until View/HomePage 40");

                Assert.Contains("shown View/HomePage", third);
                Assert.DoesNotContain("shown View/Login", third);
            }
        }

        /// <summary>
        /// Tries, in turn, an empty phone, a 7-digit one, one starting with 2, a valid phone with
        /// an empty code, a 2-digit code and a wrong 4-digit code.
        /// </summary>
        [Fact]
        public void PhoneAndCodeRulesShowTheirMessagesAndSendNothing()
        {
            using (PlayerSession session = new PlayerSession())
            {
                string output = session.Play("until View/Login 40", "until Window/Agreement 5", "click Window/Agreement/btnAgree",
                    "click View/Login/CheckBtn", "tree System", "wait 3",
                    "type View/Login/PhoneNumInput 1380000", "click View/Login/CheckBtn", "tree System", "wait 3",
                    "type View/Login/PhoneNumInput 23800000002", "click View/Login/CheckBtn", "tree System", "wait 3",
                    "type View/Login/PhoneNumInput 13800000002", "wait 0.2", "tree View/Login/LoginBtn", "click View/Login/LoginBtn", "tree System",
                    "type View/Login/CheckCodeInput 12", "wait 0.2", "click View/Login/LoginBtn", "tree System",
                    "type View/Login/CheckCodeInput 0000", "wait 0.2", "click View/Login/LoginBtn", "wait 2", "tree System");

                // Each tree ends with "end tree", so trees[k] holds the k-th tree and the events
                // before it, from 0 (empty phone) to 6 (wrong code).
                string[] trees = output.Split("end tree");
                Assert.Contains("Please enter a valid 11-digit phone number", trees[0]);
                Assert.Contains("Please enter a valid 11-digit phone number", trees[1]);
                Assert.Contains("Please enter a valid 11-digit phone number", trees[2]);
                // An empty code leaves the login button disabled: the click does nothing.
                Assert.Contains("LoginBtn [GButton] \"Log in\" grayed", trees[3]);
                // Only the text from the System tree onward is checked, skipping the clicked lines
                // before it in the same piece.
                Assert.DoesNotContain("LabelSysMessage", trees[4].Substring(trees[4].IndexOf("System [GComponent]")));
                Assert.Contains("Please enter the 4-digit verification code", trees[5]);
                Assert.Contains("The verification code is wrong or has expired", trees[6]);
                // CheckBtn is only clicked with invalid phones, so no code may be sent at all.
                Assert.DoesNotContain("SMS ", session.ServerOutput);
                Assert.DoesNotContain("Window/RoleInfo", output);
            }
        }
    }
}
