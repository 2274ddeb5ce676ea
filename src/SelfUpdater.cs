using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace galvaRio
{
    /// <summary>
    /// Keeps THIS installer app itself up to date. It compares its own version
    /// with the one published on the component API; if a newer build exists, it
    /// asks the user, downloads the new installer and starts it.
    /// </summary>
    public static class SelfUpdater
    {
        public const string ComponentName = "zenvoNia VDC installer";

        /// <summary>
        /// Returns true when a newer version was found, the user accepted the
        /// update and the new installer was started — in that case the caller should exit.
        /// Returns false if there is nothing to do or anything goes wrong (failures
        /// are swallowed so a flaky network never blocks the installer from opening).
        /// </summary>
        public static async Task<bool> CheckAndUpdateAsync()
        {
            try
            {
                InstallerComponent latest = await InstallerApiClient.GetComponentAsync(ComponentName);
                // A null result means the API returned an empty object, which is treated as
                // nothing to update.
                if (latest == null) return false;
                Version published = ParseVersion(latest.Version);
                Version current = ParseVersion(Assembly.GetExecutingAssembly().GetName().Version.ToString());
                // Equal versions count as up to date; only a strictly higher published version
                // goes on.
                if (published == null || current == null || published <= current) return false;

                DialogResult answer = MessageBox.Show(
                    "A new version of the zenvoNia installer is available.\n\n" +
                    "Current version: " + current + "\nNew version: " + published + "\n\n" +
                    "Update now? The installer will close, update itself and reopen.",
                    "Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                // Anything but Yes, including closing the dialog, leaves the current installer
                // running.
                if (answer != DialogResult.Yes) return false;

                InstallerDownload download = await InstallerApiClient.GetDownloadUrlAsync(ComponentName);

                string workDir = Path.Combine(Path.GetTempPath(), "zenvoNiaInstallerUpdate");
                Directory.CreateDirectory(workDir);
                // The fixed file name means each attempt overwrites the previous download, because
                // File.Create truncates.
                string newExe = Path.Combine(workDir, "zenvoNia Installer Apps.exe");

                // ResponseHeadersRead streams the file to disk instead of buffering it in memory.
                using (HttpClient http = new HttpClient { Timeout = TimeSpan.FromMinutes(15) })
                using (HttpResponseMessage response = await http.GetAsync(download.DownloadUrl, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    using (FileStream fileStream = File.Create(newExe))
                    {
                        await responseStream.CopyToAsync(fileStream);
                    }
                }

                FileInfo info = new FileInfo(newExe);
                // The limit is 100 * 1024 = 102,400 bytes, so a tiny error page saved as the exe
                // is rejected.
                if (info.Length < 100 * 1024)
                    throw new InvalidDataException("Downloaded update is too small to be a valid installer.");

                // /SILENT shows a small progress window, /SUPPRESSMSGBOXES auto-answers
                // confirmations, /NORESTART and /CLOSEAPPLICATIONS let it replace a
                // still-running copy of this app.
                try
                {
                    Process.Start(new ProcessStartInfo(newExe, "/SILENT /SUPPRESSMSGBOXES /NORESTART /CLOSEAPPLICATIONS")
                    {
                        UseShellExecute = true,
                        WorkingDirectory = workDir
                    });
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // The installer could not be started; remove the download.
                    try { File.Delete(newExe); } catch { }
                    return false;
                }
                // True tells the caller to exit so the new installer can replace this one.
                return true;
            }
            catch (Exception ex)
            {
                // Every failure lands here and returns false, so the app still opens.
                Console.WriteLine("Self-update check failed: " + ex.Message);
                return false;
            }
        }

        // Lenient parse: "1.0.1.7", "v2.0", "2.0.0", "3" all work.
        private static Version ParseVersion(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            text = text.Trim().TrimStart('v', 'V');
            // Version.TryParse needs at least two parts, so "3" fails and falls to the int parse,
            // giving 3.0.
            if (!Version.TryParse(text, out var v))
            {
                if (!int.TryParse(text, out var singlePart)) return null;
                v = new Version(singlePart, 0);
            }
            return new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
        }
    }
}
