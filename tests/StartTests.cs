/*
 * Drives Form1 end to end against a shared stub server. Each test builds a fresh run directory
 * with Drive.Prepare, then calls Ui.Run with three things: a factory for the main form, a handler
 * for every dialog Form1 opens, and a stop condition polled against the main form. Ui.Run returns
 * the shown controls by name. The handlers tell dialogs apart by type: the WellCome splash is
 * closed, Login is filled in or cancelled, and any other dialog is read as a message and
 * dismissed.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace galvaRio.Tests
{
    /// <summary>Start, versions, sign-in and log-out, through Form1 as Program runs it.</summary>
    [Collection("Installer")]
    public class StartTests
    {
        /// <summary>
        /// This fixture is shared by every test in the Installer collection, and xUnit runs that
        /// collection's tests one at a time.
        /// </summary>
        private readonly StubServer stub;

        public StartTests(StubServer stub)
        {
            this.stub = stub;
            // xUnit builds a new instance for each test, so this clears whatever the previous test
            // published.
            stub.Reset();
        }

        [Fact]
        public void SignedInStartShowsSplashThenPublishedVersionsAndInstallsOutdatedServiceSilently()
        {
            string run = Drive.Prepare();
            // The user is signed in before Form1 starts, so no Login dialog is expected and
            // messages must stay empty.
            Drive.SignIn(run);
            Drive.Compile(run + Drive.Plugins + "zenvoNiaApps.bundle/Contents/v25/IFBIMIntegration.V22.dll", "1.0.2.0");
            bool splash = false;
            var messages = new List<string>();

            Dictionary<string, Control> shown = Ui.Run(() => new Form1(), dialog =>
            {
                if (dialog is WellCome) { splash = true; dialog.Close(); }
                else { messages.Add(Ui.MessageText(dialog) ?? dialog.Name); dialog.DialogResult = DialogResult.Cancel; }
            }, main => Ui.Find<Label>(main, "labelServicesMsg").Text != "");

            Assert.True(splash);
            Assert.Empty(messages);
            Assert.Equal("1.0.2.0", shown["labelNavis"].Text);
            Assert.Equal("1.0.2.0", shown["labelRevit"].Text);
            Assert.Equal("1.0.1.1", shown["labelServices"].Text);
            Assert.Equal("1.0.0.2", shown["labelIfMeetDesktop"].Text);
            Assert.Equal("✅Current", shown["buttonNavis"].Text);
            Assert.False(shown["buttonNavis"].Enabled);
            Assert.Equal("Install", shown["buttonRevit"].Text);
            Assert.True(shown["buttonRevit"].Enabled);
            Assert.Equal("✅Updated", shown["buttonServices"].Text);
            Assert.True(File.Exists(run + Drive.Plugins + "zenvoNia Services/IFSmart.WorkerService.dll"));
            Assert.Contains(Drive.CommandLines(run), line => line.Contains("installer.bat"));
        }

        [Fact]
        public void SignInRefusesEmptyBoxesOffersRetryAfterWrongPasswordAndSavesTheUser()
        {
            string run = Drive.Prepare();
            string service = run + Drive.Plugins + "zenvoNia Services/";
            Drive.Compile(service + "IFSmart.WorkerService.dll", "1.0.1.1");
            Directory.CreateDirectory(service + "Installer");
            File.WriteAllText(service + "Installer/Uninstaller.bat", "");
            File.WriteAllText(service + "Installer/installer.bat", "");
            var messages = new List<string>();
            int logins = 0;
            bool openAfterEmpty = false;

            Dictionary<string, Control> shown = Ui.Run(() => new Form1(), dialog =>
            {
                if (dialog is WellCome) dialog.Close();
                else if (dialog is Login && ++logins == 1)
                {
                    // With both boxes empty, the refusal message goes to the else branch and the
                    // Login dialog must stay open.
                    Ui.SignInWith(dialog, "", "");
                    openAfterEmpty = dialog.Visible;
                    Ui.SignInWith(dialog, "demo@example.com", "wrong");
                }
                else if (dialog is Login) Ui.SignInWith(dialog, "demo@example.com", "demo1234");
                else { messages.Add(Ui.MessageText(dialog)); dialog.DialogResult = DialogResult.OK; }
            }, main => Drive.CommandLines(run).Length == 2);

            Assert.True(openAfterEmpty);
            Assert.Equal(new[] { "Please enter your email and password.", "Login failed.\nInvalid email or password." }, messages);
            Assert.Equal(2, logins);   // a refusal closes the dialog with Abort, which Form1 answers with one more try
            // The stub's demo account answers with UserId 101.
            Assert.Contains("\"UserId\":101", File.ReadAllText(run + Drive.SyncConfigurations + "UserResponse.json"));
            Assert.Equal("1.0.2.0", shown["labelNavis"].Text);
            Assert.True(shown["buttonLogOut"].Visible);
            // signed in just now with the service installed: it is registered again
            Assert.Contains("Uninstaller.bat", Drive.CommandLines(run)[0]);
            Assert.Contains("installer.bat", Drive.CommandLines(run)[1]);
        }

        [Fact]
        public void LogOutButtonCancelKeepsWindowAfterSignInThisRunAndSignInShowsVersionsAgain()
        {
            string run = Drive.Prepare();
            stub.Publish("BackgroundService", "");
            // step steers both lambdas: at 0 the test waits for the first versions, at 1 the next
            // Login is cancelled, and at 2 the next Login signs in.
            int step = 0;
            bool openAfterCancel = false;

            Dictionary<string, Control> shown = Ui.Run(() => new Form1(), dialog =>
            {
                if (dialog is WellCome) dialog.Close();
                else if (dialog is Login && step == 1) dialog.DialogResult = DialogResult.Cancel;
                else if (dialog is Login) Ui.SignInWith(dialog, "demo@example.com", "demo1234");
            }, main =>
            {
                if (step == 0 && Ui.Find<Label>(main, "labelNavis").Text == "1.0.2.0")
                {
                    stub.Publish("Navisworks Manage", "2.0.0.0");
                    step = 1;
                    // Log-out opens Login, which is cancelled here; because this run already
                    // signed in, the window stays up.
                    Ui.Click(main, "buttonLogOut");
                    openAfterCancel = main.Visible;
                    step = 2;
                    Ui.Click(main, "buttonLogOut");
                }
                return step == 2 && Ui.Find<Label>(main, "labelNavis").Text == "2.0.0.0";
            });

            Assert.True(openAfterCancel);
            Assert.Equal("2.0.0.0", shown["labelNavis"].Text);
        }
    }
}
