using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Xunit;

namespace galvaRio.Tests
{
    /// <summary>The install buttons of the main window, signed in, against the stub server.</summary>
    [Collection("Installer")]
    public class InstallTests
    {
        private readonly StubServer stub;
        private readonly string run;
        /// <summary>
        /// Texts of each dialog in the order shown, null for a non-message form other than
        /// WellCome; tests index into it by position.
        /// </summary>
        private readonly List<string> messages = new List<string>();

        public InstallTests(StubServer stub)
        {
            this.stub = stub;
            // xUnit creates a new instance of this class for each test, so the shared server's
            // data is reset before every test.
            stub.Reset();
            stub.Publish("BackgroundService", "");   // no automatic service install unless a test asks for one
            // Must run before Form1 is created, because it sets the current folder and PATH that
            // the form then uses.
            run = Drive.Prepare();
            Drive.SignIn(run);
        }

        /// <summary>Starts Form1; once the versions are shown, runs each step when the one before it is done.</summary>
        private Dictionary<string, Control> Run(Func<string, DialogResult> answer, params Func<Form, bool>[] steps)
        {
            // The step index survives between done checks, so a step that returned false is
            // retried at the next check, about 100 ms later.
            int step = 0;
            return Ui.Run(() => new Form1(), dialog =>
            {
                // WellCome is closed without being recorded, so messages holds message boxes only.
                if (dialog is WellCome) { dialog.Close(); return; }
                string text = Ui.MessageText(dialog);
                messages.Add(text);
                // Setting DialogResult on a form shown with ShowDialog closes it and gives that
                // result to the caller.
                dialog.DialogResult = answer(text);
            }, main =>
            {
                if (Ui.Find<Label>(main, "labelNavis").Text != "1.0.2.0") return false;
                while (step < steps.Length && steps[step](main)) step++;
                return step == steps.Length;
            });
        }

        [Fact]
        public void FailedDownloadKeepsTheOldBundleAndIsReportedNavisworksYesReplacesItRevitNoChangesNothing()
        {
            // Both bundles start with an old.txt marker, to tell whether a failed download left
            // them untouched.
            string bundle = run + Drive.Plugins + "zenvoNiaApps.bundle/";
            string revitBundle = run + Drive.Plugins + "zenvoNiaRevitApps.bundle/";
            Directory.CreateDirectory(bundle);
            File.WriteAllText(bundle + "old.txt", "");
            Directory.CreateDirectory(revitBundle);
            File.WriteAllText(revitBundle + "old.txt", "");
            stub.Publish("Navisworks Manage", "1.0.2.0", "missing.zip");
            stub.Publish("Revit", "1.0.2.0", "missing.zip");
            // Counts the Revit prompts: the first is answered No and any later one Yes.
            int revitAsked = 0;
            bool keptAfterFailure = false;

            Dictionary<string, Control> shown = Run(
                text => text.StartsWith("Navisworks must") ? DialogResult.Yes
                    : text.StartsWith("Revit must") ? (revitAsked++ == 0 ? DialogResult.No : DialogResult.Yes) : DialogResult.OK,
                main => { Ui.Click(main, "buttonNavis"); return true; },
                main =>
                {
                    // Waits for the prompt and the failure report of the first Navisworks click.
                    if (messages.Count < 2) return false;
                    keptAfterFailure = File.Exists(bundle + "old.txt") && Ui.Find<Label>(main, "labelMsg").Text == "";
                    stub.Publish("Navisworks Manage", "1.0.2.0", "zenvoNiaApps.zip");
                    Ui.Click(main, "buttonNavis");
                    return true;
                },
                main => messages.Contains("updated successfully..."),
                main => { Ui.Click(main, "buttonRevit"); return true; },
                main => { Ui.Click(main, "buttonRevit"); return true; },
                main => messages.Count == 7);

            Assert.StartsWith("Navisworks plugin update failed:", messages[1]);
            Assert.True(keptAfterFailure);
            Assert.Equal("✅Updated", shown["buttonNavis"].Text);
            Assert.True(File.Exists(bundle + "Contents/v25/IFBIMIntegration.V22.dll"));
            // The old marker is gone, so a successful update replaces the bundle rather than
            // adding to it.
            Assert.False(File.Exists(bundle + "old.txt"));
            Assert.StartsWith("Revit must", messages[5]);
            Assert.StartsWith("Revit plugin update failed:", messages[6]);
            Assert.Equal("Install", shown["buttonRevit"].Text);
            Assert.Equal("", shown["labelMsg"].Text);
            // Revit still points at missing.zip, so its failed download must leave the old bundle
            // and the Install text as they were.
            Assert.True(File.Exists(revitBundle + "old.txt"));
        }

        [Fact]
        public void ServiceFailedDownloadsKeepTheInstalledCopyByHandIsReportedThenReplacesIt()
        {
            stub.Publish("BackgroundService", "1.0.1.1", "missing.zip");   // the automatic install at the start fails quietly
            string services = run + Drive.Plugins + "zenvoNia Services/";
            Directory.CreateDirectory(services + "Installer");
            File.WriteAllText(services + "IFSmart.WorkerService.dll", "");
            File.WriteAllText(services + "Installer/Uninstaller.bat", "");
            File.WriteAllText(services + "old.txt", "");
            // Files of an installed service copy and a sync database, so the test can see what the
            // failed and the successful updates keep or remove.
            File.WriteAllText(run + Drive.SyncConfigurations + "ProjectsSync.db", "");
            bool keptAfterFailures = false;

            Dictionary<string, Control> shown = Run(text => DialogResult.OK,
                main => Ui.Find<Button>(main, "buttonServices").Enabled,
                main => { Ui.Click(main, "buttonServices"); return true; },
                main => messages.Count == 1 && Ui.Find<Button>(main, "buttonServices").Enabled,
                main =>
                {
                    // After both failures, the old copy is still there and no uninstall or install
                    // command has run.
                    keptAfterFailures = File.Exists(services + "old.txt") && Drive.CommandLines(run).Length == 0;
                    stub.Publish("BackgroundService", "1.0.1.1", "zenvoNiaServices.zip");
                    Ui.Click(main, "buttonServices");
                    return true;
                },
                main => Ui.Find<Label>(main, "labelServicesMsg").Text != "");

            Assert.StartsWith("Service update failed:", messages[0]);
            Assert.True(keptAfterFailures);
            Assert.Equal("updated successfully...", messages[1]);
            Assert.Equal("✅Updated", shown["buttonServices"].Text);
            Assert.Equal("Please wait for 10–15 minutes before using the service.", shown["labelServicesMsg"].Text);
            Assert.False(File.Exists(services + "old.txt"));
            Assert.True(File.Exists(services + "Installer/installer.bat"));
            Assert.False(File.Exists(@"C:\ProgramData\IFBIMDeskSync\SyncConfigurations\ProjectsSync.db"));
            string[] commands = Drive.CommandLines(run);
            // Only the successful update runs commands: the old copy's Uninstaller.bat, then the
            // new installer.bat.
            Assert.Equal(2, commands.Length);
            Assert.Contains("Uninstaller.bat", commands[0]);
            Assert.Contains("installer.bat", commands[1]);
        }

        [Fact]
        public void IFMeetsFailedDownloadIsReportedThenInstallReplacesTheAppRemovesTheLegacyOneAndOpenStartsIt()
        {
            string opened = run + "opened.txt";
            // The exe is built inside the served folder, which the stub zips on request. When run,
            // it writes opened.txt, so the final step can see that Open started it.
            Drive.Compile(stub.FilePath("iFMeets-with-MeetingDetector/iFMeets/iFMeets.Desktop.exe"), "1.0.0.2",
                "System.IO.File.WriteAllText(\"" + opened + "\", \"\");");
            Directory.CreateDirectory(run + Drive.Plugins + "iFMeetsDesktop");
            string bundle = stub.FilePath("iFMeets-with-MeetingDetector");
            // With neither a file nor a folder of that name, the stub answers 404.
            Directory.Move(bundle, bundle + ".away");   // the first download fails
            bool statusCleared = false;

            Run(text => text.StartsWith("iFMeets and the Meeting Detector") ? DialogResult.Yes : DialogResult.OK,
                main => { Ui.Click(main, "buttoniFMeetsDesktop"); return true; },
                main =>
                {
                    if (messages.Count < 2) return false;
                    statusCleared = Ui.Find<Label>(main, "labelMsg").Text == "";
                    // Putting the folder back lets the second click download it; messages 2 and 3
                    // are the second prompt and the success message.
                    Directory.Move(bundle + ".away", bundle);
                    Ui.Click(main, "buttoniFMeetsDesktop");
                    return true;
                },
                main => Ui.Find<Button>(main, "buttoniFMeetsDesktop").Text == "Open",
                main => { Ui.Click(main, "buttoniFMeetsDesktop"); return true; },
                main => File.Exists(opened));

            Assert.StartsWith("Download failed:", messages[1]);
            Assert.True(statusCleared);
            Assert.Equal("iFMeets.Desktop installed successfully!", messages[3]);
            Assert.True(File.Exists(run + Drive.Plugins + "iFMeets/iFMeets.Desktop.exe"));
            Assert.False(Directory.Exists(@"C:\ProgramData\Autodesk\ApplicationPlugins\iFMeetsDesktop"));
        }

        [Fact]
        public void ArchiveEntryPointingOutsideApplicationPluginsIsRefused()
        {
            // Written straight into the served folder, so /files/evil.zip sends these bytes
            // unchanged. The nested usings dispose the entry writer before the archive, which
            // writes the archive's directory when disposed.
            using (var zip = new ZipArchive(File.Create(stub.FilePath("evil.zip")), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("../evil.txt").Open()))
            {
                writer.Write("outside");
            }
            stub.Publish("Navisworks Manage", "1.0.2.0", "evil.zip");

            Dictionary<string, Control> shown = Run(text => DialogResult.Yes,
                main => { Ui.Click(main, "buttonNavis"); return true; },
                main => messages.Count == 2);

            // Neither the folder above ApplicationPlugins nor the run folder may receive the file,
            // and the failure is reported like a failed download.
            Assert.False(File.Exists(run + "C/ProgramData/Autodesk/evil.txt"));
            Assert.False(File.Exists(run + "evil.txt"));
            Assert.Equal("Install", shown["buttonNavis"].Text);
            Assert.StartsWith("Navisworks plugin update failed:", messages[1]);
        }
    }
}
