using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace galvaRio.Tests
{
    /// <summary>Start, versions, sign-in and log-out, through Form1 as Program runs it.</summary>
    [Collection("Installer")]
    public class StartTests
    {
        private readonly StubServer stub;

        public StartTests(StubServer stub)
        {
            this.stub = stub;
            stub.Reset();
        }

        [Fact]
        public void SignedInStartShowsSplashThenPublishedVersionsAndInstallsOutdatedServiceSilently()
        {
            string run = Drive.Prepare();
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
    }
}
