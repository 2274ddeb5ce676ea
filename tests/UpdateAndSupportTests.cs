/*
 * Covers Form1's self-update check, the support notice shown when the component API is
 * unreachable, and the error InstallerApiClient raises for a non-success answer. Each test gets a
 * reset stub server and a fresh run directory. The stub serves published versions, the installer
 * file under its data folder, and a mail endpoint whose text ends up in outbox.txt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace galvaRio.Tests
{
    /// <summary>Self-update, the support notice and the component API client.</summary>
    [Collection("Installer")]
    public class UpdateAndSupportTests
    {
        private readonly StubServer stub;
        private readonly string run;

        public UpdateAndSupportTests(StubServer stub)
        {
            this.stub = stub;
            stub.Reset();
            run = Drive.Prepare();
        }

        [Fact]
        public void NewerInstallerIsDownloadedAndStartedSilentlyAndThisCopyExits()
        {
            string started = run + "update-args.txt";
            Drive.Compile(stub.FilePath("zenvoNia Installer Apps.exe"), "9.0.0.0",
                "System.IO.File.WriteAllText(\"" + started + "\", string.Join(\" \", args));", 60000);
            stub.Publish(SelfUpdater.ComponentName, "v9.0");
            var messages = new List<string>();

            Ui.Run(() => new Form1(), dialog =>
            {
                if (dialog is WellCome) dialog.Close();
                else { messages.Add(Ui.MessageText(dialog) ?? dialog.Name); dialog.DialogResult = DialogResult.Yes; }
            }, main => false);

            // Polls up to 100 times at 100 ms, about ten seconds, because the started copy runs on
            // its own.
            for (int i = 0; i < 100 && !File.Exists(started); i++) Thread.Sleep(100);
            Assert.Equal("/SILENT /SUPPRESSMSGBOXES /NORESTART /CLOSEAPPLICATIONS", File.ReadAllText(started));
            Assert.Single(messages);   // the update question; no sign-in
            Assert.Contains("New version: 9.0.0.0", messages[0]);
        }

        [Fact]
        public void UpdateIsOfferedOnlyForANewerReadableVersionAndASmallDownloadIsRefused()
        {
            File.WriteAllText(stub.FilePath("zenvoNia Installer Apps.exe"), "too small");
            string[] versions = { "v2.0", "3", "1.0.1.7", "1.0", "0.9", "abc", "v2.0" };
            var offered = new List<string>();
            var results = new List<bool>();
            Task<bool> check = null;

            Ui.Run(() => new Form(), dialog =>
            {
                offered.Add(Ui.MessageText(dialog));
                // Only the seventh check, reached when six results exist, is answered Yes.
                dialog.DialogResult = results.Count == versions.Length - 1 ? DialogResult.Yes : DialogResult.No;
            }, host =>
            {
                // Chains the checks one at a time: wait for the running task, record its result,
                // then publish the next version and start the next check.
                if (check != null && !check.IsCompleted) return false;
                if (check != null) results.Add(check.Result);
                if (results.Count == versions.Length) return true;
                stub.Publish(SelfUpdater.ComponentName, versions[results.Count]);
                check = SelfUpdater.CheckAndUpdateAsync();
                return false;
            });

            Assert.All(results, Assert.False);   // declined, not newer, unreadable, or too small to be an installer
            Assert.Equal(4, offered.Count);
            Assert.Contains("New version: 2.0.0.0", offered[0]);
            Assert.Contains("New version: 3.0.0.0", offered[1]);
            Assert.Contains("New version: 1.0.1.7", offered[2]);
        }

        [Fact]
        public void UnreachableApiNotifiesSupportAndClosesAlsoWhenTheMailFails()
        {
            string saved = InstallerApiClient.BaseUrl;
            InstallerApiClient.BaseUrl = "http://127.0.0.1:9";   // nothing listens there
            try
            {
                // The first run mails support successfully; its text is kept and the outbox file
                // removed before the second run.
                List<string> sent = Notice();
                string outbox = Path.Combine(stub.DataDir, "outbox.txt");
                string mail = File.ReadAllText(outbox);
                File.Delete(outbox);
                Directory.CreateDirectory(outbox);   // the mail endpoint now fails
                List<string> failed = Notice();

                Assert.StartsWith("Service Unavailable", sent[0]);
                Assert.Contains("http://127.0.0.1:9", sent[0]);
                Assert.StartsWith("Support team notified successfully.", sent[1]);
                Assert.Contains("Subject: Service", mail);
                Assert.Contains("Public IP Address: 127.0.0.1", mail);
                Assert.Contains("Machine Name: " + Environment.MachineName, mail);
                Assert.Contains("User Name: " + Environment.UserName, mail);
                Assert.Contains("Date: " + DateTime.Now.ToString("yyyy-MM-dd"), mail);
                Assert.StartsWith("Failed to notify support.", failed[1]);
            }
            finally
            {
                // BaseUrl is static, so without this the later tests in the collection would hit
                // the dead port.
                InstallerApiClient.BaseUrl = saved;
            }
        }

        private static List<string> Notice()
        {
            var messages = new List<string>();
            Ui.Run(() => new Form1(), dialog =>
            {
                if (dialog is WellCome) dialog.Close();
                else { messages.Add(Ui.MessageText(dialog) ?? dialog.Name); dialog.DialogResult = DialogResult.OK; }
            }, main => false);   // Form1 closes itself
            // The two messages are the unavailable notice and the outcome of notifying support.
            Assert.Equal(2, messages.Count);
            return messages;
        }

        [Fact]
        public async Task NonSuccessAnswerRaisesHttpRequestExceptionNamingRouteAndStatus()
        {
            HttpRequestException error = await Assert.ThrowsAsync<HttpRequestException>(() => InstallerApiClient.GetComponentAsync("Unknown"));
            // The message carries the route with its types=Apps query and the 404 status from the
            // stub.
            Assert.Contains("/api/InstallerApps/components/Unknown?types=Apps returned 404", error.Message);
        }
    }
}
