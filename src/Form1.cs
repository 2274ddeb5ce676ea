/*
 * Runs a borderless window that compares installed plugin DLL and app exe versions with the
 * versions returned by InstallerApiClient, and offers an install for each component. Startup has
 * fixed gates before that comparison runs: the update service must be reachable, the installer
 * must be current and a user must be signed in. Each install follows one path. The handler sets
 * the shared DownloadFileName and downloadUrl fields, streams the zip into the plugins folder,
 * deletes the old folder, then extracts every entry over extractFolder. The background service is
 * also uninstalled and reinstalled through elevated batch files, and AutoUpdateServicesAsync runs
 * that path without a prompt at the end of every version check. Sign-in state is the JSON file at
 * UserResponsePath, read by checklogin and tested again before the service installer runs.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using RestSharp;
using System.Diagnostics;

namespace galvaRio
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// The download target and the extraction root are the same folder. The trailing backslash
        /// matters because file paths are built by plain concatenation, as in localFilePath +
        /// DownloadFileName; without it the zip name would be glued onto the folder name.
        /// </summary>
        private readonly string localFilePath = @"C:\ProgramData\Autodesk\ApplicationPlugins\";
        private readonly string extractFolder = @"C:\ProgramData\Autodesk\ApplicationPlugins\";
        /// <summary>
        /// These two fields are shared by every install path. Each handler sets DownloadFileName
        /// and downloadUrl before calling DownloadFileWithProgressAsync and
        /// ExtractZipWithProgressAsync, which read them. Those calls must therefore come after the
        /// assignment, and two installs must not interleave.
        /// </summary>
        private string DownloadFileName = "";
        private string downloadUrl = "";          // download URL returned by the update service
        private readonly string iFMeetsFolder = @"C:\ProgramData\Autodesk\ApplicationPlugins\iFMeets";
        private readonly string iFMeetsExePath = @"C:\ProgramData\Autodesk\ApplicationPlugins\iFMeets\iFMeets.Desktop.exe";
        /// <summary>
        /// Filled from InstallerApiClient in GetPluginVersion. Until a fetch succeeds it has no
        /// rows, so the version labels keep their designer text.
        /// </summary>
        private DataTable componentsTable = new DataTable();
        private DataTable Details_DT = new DataTable();
        /// <summary>
        /// True for the whole of InstallServicesAsync, so a manual click and the automatic update
        /// cannot run it at the same time. Both run on the UI thread, so a plain bool is enough.
        /// </summary>
        bool servicesBusy = false;
        /// <summary>
        /// Set when the login dialog returns OK. AutoUpdateServicesAsync reads and clears it to
        /// decide whether an already installed service should be re-registered.
        /// </summary>
        bool justLoggedIn = false;
        public string localUserDetailsPath = "";
        /// <summary>
        /// Set by checklogin from the UserId column of the sign-in file. It is static, so every
        /// Form1 instance shares it.
        /// </summary>
        public static string uid = "";
        /// <summary>
        /// Result of the sign-in file check made in Form1_Load. buttonLogOut_Click consults it when
        /// the login dialog is cancelled.
        /// </summary>
        public bool chklogin_ = false;
        private DataTable dgv_login = new DataTable();

        // Download for the iFMeets Desktop bundle (Desktop app plus Meeting Detector); App.config can override it.
        private static readonly string IFMeetsBundleUrl = ConfigurationManager.AppSettings["IFMeetsBundleUrl"]
            ?? "https://www.meetings-app.example/downloads/iFMeets-with-MeetingDetector.zip";
        // The vendor REST service (support mail, sign-in) and the public-IP lookup; App.config can override both.
        public static readonly string VendorRestBaseUrl = ConfigurationManager.AppSettings["VendorRestBaseUrl"]
                                                          ?? "https://rest.vendor-services.example";
        /// <summary>
        /// ConfigurationManager.AppSettings yields null for a missing key, so this URL and the two
        /// above fall back to their literals. They are read once, when the type is first used.
        /// </summary>
        private static readonly string PublicIpUrl = ConfigurationManager.AppSettings["PublicIpUrl"]
                                                     ?? "https://api.ipify.org";
        /// <summary>
        /// The iFMeets bundle is saved under this name in localFilePath. The same name is used to
        /// delete the zip after a successful install.
        /// </summary>
        private const string IFMeetsZipName = "iFMeets-with-MeetingDetector.zip";
        /// <summary>
        /// The presence of this file stands for a signed-in user. checklogin reads it, and service
        /// installs only run the installer batch when it exists.
        /// </summary>
        public const string UserResponsePath = @"C:\ProgramData\IFBIMDeskSync\SyncConfigurations\UserResponse.json";
        /// <summary>
        /// Name passed to ServiceController and to the elevated net start fallback in
        /// EnsureServiceRunningAsync.
        /// </summary>
        private const string WindowsServiceName = "ZenvoNiaService";
        public Form1()
        {
            // Only builds the controls. All network, login and version work waits for Form1_Load.
            InitializeComponent();

        }
        /// <summary>
        /// Gives the four install buttons rounded corners with no border, then clips the whole
        /// borderless form to a rounded rectangle. It is called only after a successful login, so
        /// the window keeps square corners until then; each later call replaces the regions.
        /// </summary>
        private void Design()
        {
            SetRoundedRegion(buttonNavis, 10);
            SetRoundedRegion(buttonRevit, 10);
            SetRoundedRegion(buttonServices, 10);
            SetRoundedRegion(buttoniFMeetsDesktop, 10);
            button_Close.FlatAppearance.BorderSize = 0;
            buttonNavis.FlatAppearance.BorderSize = 0;
            buttonRevit.FlatAppearance.BorderSize = 0;
            buttonServices.FlatAppearance.BorderSize = 0;
            buttoniFMeetsDesktop.FlatAppearance.BorderSize = 0;

            // Here radius is the side of each corner's arc box, so the visible corner radius is
            // 20. For the 472x530 client area the arcs start at (0,0), (432,0), (432,490) and
            // (0,490).
            int radius = 40;
            Rectangle bounds = this.ClientRectangle;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

            path.AddArc(bounds.X, bounds.Y, radius, radius, 180, 90);
            path.AddArc(bounds.Right - radius, bounds.Y, radius, radius, 270, 90);
            path.AddArc(bounds.Right - radius, bounds.Bottom - radius, radius, radius, 0, 90);
            path.AddArc(bounds.X, bounds.Bottom - radius, radius, radius, 90, 90);
            path.CloseFigure();
            // The Region is built from the path's shape, so the path can be disposed right after.
            // The window then paints only inside the curve.
            this.Region = new Region(path);
            path.Dispose();
        }

        /// <summary>
        /// Unlike in Design, radius here is the true corner radius. With 10 the diameter is 20, and
        /// for a 97x31 button the arcs sit at (0,0), (77,0), (77,11) and (0,11).
        /// </summary>
        private void SetRoundedRegion(Control control, int radius)
        {
            Rectangle rect = control.ClientRectangle;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

            int diameter = radius * 2;

            path.AddArc(0, 0, diameter, diameter, 180, 90);
            path.AddArc(rect.Width - diameter, 0, diameter, diameter, 270, 90);
            path.AddArc(rect.Width - diameter, rect.Height - diameter, diameter, diameter, 0, 90);
            path.AddArc(0, rect.Height - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();

            control.Region = new Region(path);
            path.Dispose();
        }
        /// <summary>
        /// Runs the startup gates in order: splash, reachability, self-update, login, then the
        /// version check. Each gate that fails closes or exits the form and returns, so later steps
        /// never run against an unreachable service or an outdated installer.
        /// </summary>
        private async void Form1_Load(object sender, EventArgs e)
        {
            // Welcome (acts as a splash). Its result is not needed.
            WellCome wellCome = new WellCome();
            // ShowDialog blocks this handler until the welcome form closes, so nothing below
            // starts before it.
            wellCome.ShowDialog();

            // If the update service can't be reached there's nothing this client can do - so say so and stop.
            bool reachable = await InstallerApiClient.IsApiReachableAsync();
            if (!reachable)
            {
                DialogResult result = MessageBox.Show(
                   "Service Unavailable \n\n" +
                   $"The zenvoNia update service could not be reached at\n{InstallerApiClient.BaseUrl}\n\n" +
                   "Please check your internet connection, or contact support@vendor-helpdesk.example.\n\n" +
                   "Click OK to notify Support.",
                   "Service Unavailable",
                   MessageBoxButtons.OK,
                   MessageBoxIcon.Error);

                // The support mail goes out only when the box returns OK. Either way, the form
                // then closes.
                if (result == DialogResult.OK)
                {
                    try
                    {
                        // GetPublicIPAddressAsync does not throw on lookup failure; it returns a
                        // fallback text, so the mail is still sent with that text in place of the
                        // address.
                        string publicIpAddress = await GetPublicIPAddressAsync();
                        await SendSupportEmailAsync(publicIpAddress);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Support notification failed: " + ex.Message);
                    }
                }

                // Close during Load ends the form, and the return keeps the later gates from
                // running on a closing form.
                Close();
                return;
            }

            // The installer updates itself first. If a newer one was installed,
            // SelfUpdater has launched it - this copy must hand over and exit now.
            if (await SelfUpdater.CheckAndUpdateAsync())
            {
                System.Windows.Forms.Application.Exit();
                return;
            }

            // A readable sign-in file with at least one row skips the dialog; otherwise the Login
            // dialog decides.
            chklogin_ = checklogin();
            if (chklogin_ == true)
            {
                buttonLogOut.Visible = true;
                Design();
                await GetPluginVersion();
            }
            else
            {
                buttonLogOut.Visible = false;
                // OK loads the versions with justLoggedIn set, so the installed service is
                // re-registered. Abort shows the same dialog once more, and any other result
                // closes the form.
                Login login = new Login();
                DialogResult result = login.ShowDialog();
                if (result == DialogResult.OK)
                {
                    buttonLogOut.Visible = true;
                    Design();
                    justLoggedIn = true;
                    await GetPluginVersion();
                }
                else if (result == DialogResult.Abort)
                {
                    DialogResult retryResult = login.ShowDialog();
                    // Login form was opened again after retry
                    if (retryResult == DialogResult.Cancel)
                    {
                        Close();
                    }
                    else if (retryResult == DialogResult.OK)
                    {
                        buttonLogOut.Visible = true;
                        Design();
                        justLoggedIn = true;
                        await GetPluginVersion();
                    }
                }
                else
                {
                    buttonLogOut.Visible = false;
                    Close();
                }
                // Reached after every branch, including those that call Close, because Close here
                // does not end this method.
                login.Dispose();
            }

        }
        /// <summary>
        /// Races a TCP connect against a three-second delay. It reports true only when the connect
        /// finishes first and the socket is connected.
        /// </summary>
        public async Task<bool> IsRdsReachable(string server, int port)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    var connectTask = client.ConnectAsync(server, port);       // Try to connect
                    var timeoutTask = Task.Delay(TimeSpan.FromSeconds(3));     // Also wait for 3 seconds

                    // Task.WhenAny returns whichever task ends first without throwing, even when
                    // the connect task faults. A refused connection therefore reaches the
                    // Connected test and yields false.
                    var completedTask = await Task.WhenAny(connectTask, timeoutTask); // Wait for whichever finishes first

                    if (completedTask == connectTask && client.Connected)
                    {
                        return true; // Connected within timeout
                    }
                    return false; // Timeout or not connected
                }
            }
            catch
            {
                return false; // Exception
            }
        }
        /// <summary>
        /// Posts the machine name, user name, public IP and local time to the vendor REST endpoint
        /// as query parameters, then reports the outcome in a message box. Transport errors are
        /// caught here too, so nothing is thrown to the caller.
        /// </summary>
        private async Task SendSupportEmailAsync(string publicIpAddress)
        {
            string subject = "Service";
            string body =
                $"User is unable to access the service.\n\n" +
                $"Details:\n" +
                $"Public IP Address: {publicIpAddress}\n" +
                $"Machine Name: {Environment.MachineName}\n" +
                $"User Name: {Environment.UserName}\n" +
                $"Date: {DateTime.Now:yyyy-MM-dd HH:mm:ss}\n\n" +
                $"Please investigate the connectivity issue.";

            var client = new RestClient(VendorRestBaseUrl);
            var request = new RestRequest("/api/Project/SendEmailtosupport", Method.POST);
            request.AddQueryParameter("toEmail", "support@vendor-helpdesk.example");
            request.AddQueryParameter("subject", subject);
            request.AddQueryParameter("body", body);

            try
            {
                // IsSuccessful is true only when the request completed and returned a success
                // status. Otherwise the box shows ErrorMessage.
                var response = await client.ExecuteTaskAsync(request);

                if (response.IsSuccessful)
                {
                    MessageBox.Show("Support team notified successfully.\n\nWe’ll email you once your access is enabled.");
                }
                else
                {
                    MessageBox.Show("Failed to notify support.\n" + response.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to notify support.\n" + ex.Message);
            }
        }
        /// <summary>
        /// Fetches PublicIpUrl as plain text and trims surrounding whitespace. Any failure returns
        /// a fixed message instead of throwing, so callers always get a string.
        /// </summary>
        public static async Task<string> GetPublicIPAddressAsync()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string response = await client.GetStringAsync(PublicIpUrl);
                    return response.Trim();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error fetching public IP: " + ex.Message);
                return "Could not resolve IP address";
            }
        }
        public class ApiKeyResponse
        {
            public int Id { get; set; }
            public string crky { get; set; }
            public string rg { get; set; }
            public string Pbk { get; set; }
            public string iai { get; set; }
            public string isi { get; set; }
            public string ibxu { get; set; }
            public string ibxp { get; set; }
            public string BoxClientId { get; set; }
            public string googleApiKey { get; set; }
            public string weatherApiKey { get; set; }
            public string salt { get; set; }
            public string windowsAk { get; set; }
            public string windowsSk { get; set; }
        }
        /// <summary>
        /// Encodes the text as UTF-16, derives a 32-byte AES key and a 16-byte IV from one fixed
        /// passphrase and salt, encrypts with the Aes defaults (CBC, PKCS7) and returns Base64. The
        /// same input always gives the same output. For "abc", 6 bytes pad to one 16-byte block,
        /// which becomes a 24-character Base64 string. A null argument throws from GetBytes.
        /// </summary>
        public static string EncryptPassword(string plainText)
        {
            string key = "ENCRYPTION_KEY_PLACEHOLDER";
            byte[] plainBytes = Encoding.Unicode.GetBytes(plainText);
            using (Aes aes = Aes.Create())
            {
                var pdb = new Rfc2898DeriveBytes(key, Encoding.UTF8.GetBytes("SALT_PLACEHOLDER"));
                // Key and IV are consecutive reads from one derivation stream. DecryptPassword
                // must take them in the same order and lengths to get the same values.
                aes.Key = pdb.GetBytes(32);
                aes.IV = pdb.GetBytes(16);
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(plainBytes, 0, plainBytes.Length);
                        // Closing the CryptoStream writes the final padded block into ms. Reading
                        // ms before this would lose the last block.
                        cs.Close();
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }
        /// <summary>
        /// Reverses EncryptPassword with the identical derivation. Text that is not Base64 throws
        /// FormatException. Ciphertext made with any other key, or a damaged string, fails with
        /// CryptographicException when the padding is checked at Close.
        /// </summary>
        public static string DecryptPassword(string encryptText)
        {
            string key = "ENCRYPTION_KEY_PLACEHOLDER";
            byte[] cipherBytes = Convert.FromBase64String(encryptText);

            using (Aes aes = Aes.Create())
            {
                var pdb = new Rfc2898DeriveBytes(key, Encoding.UTF8.GetBytes("SALT_PLACEHOLDER"));
                aes.Key = pdb.GetBytes(32);
                aes.IV = pdb.GetBytes(16);

                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }
                    // Decodes as UTF-16 to match the Encoding.Unicode used when encrypting.
                    return Encoding.Unicode.GetString(ms.ToArray());
                }
            }

        }

        private void button_Close_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads each component's installed version from the file version of a known DLL or exe,
        /// then fetches the latest versions into componentsTable. For each component it either
        /// enables Install with a red marker or shows Current with the button disabled. The
        /// comparison is exact string equality, so a missing file, whose version is empty, offers
        /// Install whenever its label is not empty. It ends by running the automatic service
        /// update, which depends on the button state set here.
        /// </summary>
        private async Task GetPluginVersion()
        {
            labelServicesMsg.Text = "";
            string Vnavis = "";
            string Vrevit = "";
            string Vservice = "";
            string folderPath = @"C:\ProgramData\Autodesk\ApplicationPlugins";

            if (!Directory.Exists(folderPath))
            {
                // Created so the recursive search for the service DLL below does not throw on a
                // first run.
                Directory.CreateDirectory(folderPath);

            }
            string filePathNavis = @"C:\ProgramData\Autodesk\ApplicationPlugins\zenvoNiaApps.bundle\Contents\v25\IFBIMIntegration.V22.dll";
            if (File.Exists(filePathNavis))
            {
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(filePathNavis);
                // FileVersion comes from the version resource and can be null. A null never equals
                // a label text, so that case also offers Install.
                Vnavis = versionInfo.FileVersion; // Only version
            }

            string filePathRevit = @"C:\ProgramData\Autodesk\ApplicationPlugins\zenvoNiaRevitApps.bundle\Contents\VS 2024\zenvoNiaRevitPluginV24.dll";
            if (File.Exists(filePathRevit))
            {
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(filePathRevit);
                Vrevit = versionInfo.FileVersion; // Only version
            }
            string rootPath = @"C:\ProgramData\Autodesk\ApplicationPlugins";

            string filePathService = null;

            // Takes the first match anywhere under the plugins tree. Enumeration order is not
            // defined, so with several copies any one of them may be reported.
            foreach (string file in Directory.EnumerateFiles(rootPath, "IFSmart.WorkerService.dll", SearchOption.AllDirectories))
            {
                filePathService = file;
                break;
            }

            if (!string.IsNullOrEmpty(filePathService) && File.Exists(filePathService))
            {
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(filePathService);
                Vservice = versionInfo.FileVersion ?? "";

                Console.WriteLine("DLL Found: " + filePathService);
                Console.WriteLine("Version: " + Vservice);
            }
            else
            {
                Vservice = "";
                Console.WriteLine("IFSmart.WorkerService.dll not found.");
            }
            try
            {
                // On failure componentsTable keeps its previous content. The labels then keep
                // their designer or earlier text, and the comparisons below run against those.
                componentsTable = InstallerApiClient.ToDataTable(await InstallerApiClient.GetLatestComponentsAsync());
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Could not reach the zenvoNia update service:\n" + ex.Message,
                    "Update Service Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


            // Rows are matched on exact name text. A name outside these four is ignored, and a
            // name that is absent leaves its label unchanged.
            foreach (DataRow row in componentsTable.Rows)
            {
                string name = row["name"].ToString();
                if (name == "Navisworks Manage")
                {
                    labelNavis.Text = row["version"].ToString();
                }
                else if (name == "BackgroundService")
                {
                    labelServices.Text = row["version"].ToString();
                }
                else if (name == "Revit")
                {
                    labelRevit.Text = row["version"].ToString();
                }
                else if (name == "iFMeetsDesktop")
                {
                    labelIfMeetDesktop.Text = row["version"].ToString();
                }

            }
            if (Vnavis != labelNavis.Text)
            {
                labelNavisNewVer.Visible = true;
                buttonNavis.Text = "Install";
                buttonNavis.Enabled = true;
            }
            else
            {
                buttonNavis.Text = "✅Current";
                labelNavisNewVer.Visible = false;
                buttonNavis.Enabled = false;
            }
            if (Vrevit != labelRevit.Text)
            {
                labelRevitNewVer.Visible = true;
                buttonRevit.Text = "Install";
                buttonRevit.Enabled = true;
            }
            else
            {
                labelRevitNewVer.Visible = false;
                buttonRevit.Enabled = false;
                buttonRevit.Text = "✅Current ";
            }
            if (Vservice != labelServices.Text)
            {
                labelServicesNewVer.Visible = true;
                buttonServices.Text = "Install";
                buttonServices.Enabled = true;
            }
            else
            {

                buttonServices.Text = "✅Current";
                labelServicesNewVer.Visible = false;
                buttonServices.Enabled = false;
            }

            // iFMeets.Desktop status vs the update API's iFMeetsDesktop component version.
            if (File.Exists(iFMeetsExePath))
            {
                // Only an existing exe changes this button. Without it the button keeps whatever
                // text it had, and buttoniFMeetsDesktop_Click switches on that text.
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(iFMeetsExePath);
                string version = versionInfo.FileVersion;
                if (version != labelIfMeetDesktop.Text)
                {
                    buttoniFMeetsDesktop.Text = "Install";
                    buttoniFMeetsDesktop.Enabled = true;
                }
                else
                {
                    buttoniFMeetsDesktop.Text = "✅Current";
                    buttoniFMeetsDesktop.Enabled = false;
                }
            }

            // Must stay last, because AutoUpdateServicesAsync treats an enabled buttonServices as
            // the sign that a newer service is available.
            await AutoUpdateServicesAsync();
        }
        /// <summary>
        /// Once the user confirms the host app is closed, it gets this component's release,
        /// downloads it, removes zenvoNiaApps.bundle and extracts. Any failure clears the progress
        /// UI and shows the error. The button is not reset, so its text and enabled state stay as
        /// they were.
        /// </summary>
        private async void buttonNavis_Click(object sender, EventArgs e)
        {
            try
            {
                // With Button2 as the default, Enter chooses No.
                DialogResult result = MessageBox.Show(
                    "Navisworks must be closed before installing the plugin.\n\n" +
                    "Is Navisworks currently closed?\n\n" +
                    "Click Yes to continue, or No to cancel and close Navisworks.",
                    "Plugin Installer",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes)
                {
                    // If this throws, the shared download fields keep their previous values and
                    // nothing is downloaded.
                    InstallerDownload release = await InstallerApiClient.GetDownloadUrlAsync("Navisworks Manage");
                    DownloadFileName = release.FileName;
                    downloadUrl = release.DownloadUrl;
                    labelMsg.Text = "";
                    progressBar1.Value = 0;
                    await DownloadFileWithProgressAsync();   // the old bundle goes only once the new one is here
                    // A failed delete throws after five tries, so extraction never mixes old and
                    // new files in this folder.
                    DeleteOldVersion(Path.Combine(extractFolder, "zenvoNiaApps.bundle"));
                    await ExtractZipWithProgressAsync();

                    progressBar1.Value = 0;
                    labelMsg.Text = "";
                    labelNavisNewVer.Visible = false;
                    buttonNavis.Text = "✅Updated";
                    MessageBox.Show($"updated successfully...");

                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                labelMsg.Text = "";
                progressBar1.Value = 0;
                MessageBox.Show("Navisworks plugin update failed:\n" + ex.Message, "Plugin Installer",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Manual path: auto=false shows the success or error box. The busy guard inside makes a
        /// click during an automatic update do nothing.
        /// </summary>
        private async void buttonServices_Click(object sender, EventArgs e)
        {
            await InstallServicesAsync(false);
        }
        /// <summary>
        /// When a sign-in file exists, picks one of three actions: install a newer service,
        /// re-register the installed one right after a login, or just make sure the service is
        /// running. Without the file it does nothing, and any error is only logged.
        /// </summary>
        private async Task AutoUpdateServicesAsync()
        {
            try
            {
                if (!File.Exists(UserResponsePath)) return;

                bool loggedInNow = justLoggedIn;   // capture & clear the login-sync trigger
                justLoggedIn = false;
                // GetPluginVersion set buttonServices.Enabled from its comparison, so true here
                // means the local service version differs from the latest.
                bool needsInstall = !string.IsNullOrEmpty(labelServices.Text) && buttonServices.Enabled;

                if (needsInstall)
                {
                    await InstallServicesAsync(auto: true);   // install the new version
                    return;
                }

                if (loggedInNow)
                {
                    bool installed = Directory.EnumerateFiles(extractFolder,
                        "IFSmart.WorkerService.dll", SearchOption.AllDirectories).Any();

                    // When nothing is installed after a login, control falls through to
                    // EnsureServiceRunningAsync, which returns quietly for a missing service.
                    if (installed)
                    {
                        // Right after login, re-register the installed service.
                        await Task.Run(() => { RunUnInstallServices(); RunServices(); });
                        return;
                    }
                }

                await EnsureServiceRunningAsync();   // the common case: just bring it up
            }
            catch (Exception ex)
            {
                Console.WriteLine("Auto service update failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Starts the background service if it is installed but stopped. When starting it
        /// directly fails, falls back to an elevated "net start". Does nothing when the
        /// service is not installed.
        /// </summary>
        private async Task EnsureServiceRunningAsync()
        {
            // Runs on a pool thread because WaitForStatus and WaitForExit can block for up to 30,
            // 30 and 60 seconds.
            await Task.Run(() =>
            {
                try
                {
                    using (var sc = new ServiceController(WindowsServiceName))
                    {
                        ServiceControllerStatus status;
                        // Reading Status of an unknown service throws InvalidOperationException,
                        // which is taken to mean not installed.
                        try { status = sc.Status; }
                        catch (InvalidOperationException) { return; }   // not installed

                        // Running, StartPending, Paused and the other states are left alone; only
                        // a stopped or stopping service is started.
                        if (status != ServiceControllerStatus.Stopped &&
                            status != ServiceControllerStatus.StopPending) return;

                        try
                        {
                            // StopPending is transient: give it room to settle before starting.
                            if (status == ServiceControllerStatus.StopPending)
                                sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));

                            // If Start is refused or WaitForStatus times out, the catch below
                            // retries through net start with elevation.
                            sc.Start();
                            sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                        }
                        catch (Exception)
                        {
                            try
                            {
                                // Verb runas only takes effect with UseShellExecute true. p is
                                // null-checked because Process.Start can return null when no new
                                // process is started.
                                var psi = new ProcessStartInfo("net.exe",
                                    "start \"" + WindowsServiceName + "\"")
                                {
                                    UseShellExecute = true, Verb = "runas",
                                    WindowStyle = ProcessWindowStyle.Hidden,
                                };
                                using (Process p = Process.Start(psi))
                                    p?.WaitForExit(60000);
                            }
                            catch (System.ComponentModel.Win32Exception)
                            {
                            }   // UAC prompt declined, or no rights - silent
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Could not start service: " + ex.Message);
                }
            });
        }

        /// <summary>
        /// Replaces the background service in a fixed order: download first, then locate and
        /// uninstall the old service, delete its folder, extract, and run the installer batch if a
        /// user is signed in. Because the download comes first, a failed download leaves the old
        /// service untouched. auto=true only changes how success and failure are reported.
        /// </summary>
        private async Task InstallServicesAsync(bool auto)
        {
            // Checked and set before the first await, so on the single UI thread no second call
            // can slip in between.
            if (servicesBusy) return;
            servicesBusy = true;
            // Disabled during the run. Success leaves it disabled with the Updated text, and
            // failure re-enables it.
            buttonServices.Enabled = false;
            try
            {
                labelServicesMsg.Text = "";
                InstallerDownload release = await InstallerApiClient.GetDownloadUrlAsync("BackgroundService");
                DownloadFileName = release.FileName;
                downloadUrl = release.DownloadUrl;
                labelMsg.Text = "";
                progressBar1.Value = 0;
                await DownloadFileWithProgressAsync();   // the old service goes only once the new one is here

                // Find the installed service's folder via the managed service DLL before uninstalling.
                string oldServiceDll = Directory.EnumerateFiles(extractFolder, "IFSmart.WorkerService.dll",
                    SearchOption.AllDirectories).FirstOrDefault();
                // For example, a DLL at extractFolder\zenvoNia
                // Services\bin\IFSmart.WorkerService.dll resolves to extractFolder\zenvoNia
                // Services. When no DLL is found, that same default folder is used.
                string oldServiceFolder = GetPluginRootFolder(oldServiceDll) ??
                    Path.Combine(extractFolder, "zenvoNia Services");

                await Task.Run(() => RunUnInstallServices());   // uninstall the old version BEFORE overwriting its files
                DeleteOldVersion(oldServiceFolder);

                await ExtractZipWithProgressAsync();

                // Without a sign-in file the files are unpacked but the service is not installed.
                // AutoUpdateServicesAsync also returns early in that case.
                if (File.Exists(UserResponsePath))
                {
                    RunServices();   // install the new version
                }
                progressBar1.Value = 0;
                labelMsg.Text = "";
                labelServicesNewVer.Visible = false;
                buttonServices.Text = "✅Updated";
                if (!auto) MessageBox.Show($"updated successfully...");
                labelServicesMsg.Visible = true;
                labelServicesMsg.Text = "Please wait for 10–15 minutes before using the service.";
            }
            catch (Exception ex)
            {
                labelMsg.Text = "";
                progressBar1.Value = 0;
                buttonServices.Enabled = true;
                buttonServices.Text = "Install";
                if (auto)
                    Console.WriteLine("Service auto-update failed: " + ex.Message);
                else
                    MessageBox.Show("Service update failed:\n" + ex.Message, "Plugin Installer",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Cleared in finally so that a failure does not block later installs.
                servicesBusy = false;
            }
        }

        /// <summary>
        /// Same sequence as buttonNavis_Click, for the zenvoNiaRevitApps.bundle folder and its own
        /// component name.
        /// </summary>
        private async void buttonRevit_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult result = MessageBox.Show(
                    "Revit must be closed before installing the plugin.\n\n" +
                    "Is Revit currently closed?\n\n" +
                    "Click Yes to continue, or No to cancel and close Revit.",
                    "Plugin Installer",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes)
                {
                    InstallerDownload release = await InstallerApiClient.GetDownloadUrlAsync("Revit");
                    DownloadFileName = release.FileName;
                    downloadUrl = release.DownloadUrl;
                    labelMsg.Text = "";
                    progressBar1.Value = 0;
                    await DownloadFileWithProgressAsync();   // the old bundle goes only once the new one is here
                    DeleteOldVersion(Path.Combine(extractFolder, "zenvoNiaRevitApps.bundle"));
                    await ExtractZipWithProgressAsync();

                    progressBar1.Value = 0;
                    labelMsg.Text = "";
                    labelRevitNewVer.Visible = false;
                    buttonRevit.Text = "✅Updated";
                    MessageBox.Show($"updated successfully...");
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                labelMsg.Text = "";
                progressBar1.Value = 0;
                MessageBox.Show("Revit plugin update failed:\n" + ex.Message, "Plugin Installer",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Does nothing when localFilePath is missing; GetPluginVersion and the iFMeets handler
        /// create that folder beforehand. Otherwise it checks downloadUrl, removes any stale zip of
        /// the same name and streams the download. It then forces the bar to 100, so the bar ends
        /// full even when no length was known.
        /// </summary>
        private async Task DownloadFileWithProgressAsync()
        {
            if (Directory.Exists(localFilePath))
            {
                labelMsg.Text = "Download file...";

                if (string.IsNullOrEmpty(downloadUrl))
                    throw new InvalidOperationException("No download URL was returned by the update service.");

                // The downloaded .zip sits directly in ApplicationPlugins, next to the plugin
                // folders. Delete one left by an earlier run before downloading over it.
                try
                {
                    // The concatenation relies on localFilePath ending in a backslash. Failures
                    // here are ignored; a zip that truly cannot be removed then fails when
                    // FileMode.Create opens it.
                    string zip = localFilePath + DownloadFileName;
                    if (!string.IsNullOrEmpty(DownloadFileName) && File.Exists(zip))
                    {
                        File.SetAttributes(zip, FileAttributes.Normal);
                        File.Delete(zip);
                    }
                }
                catch { }

                progressBar1.Maximum = 100;
                // Progress<int> captures the UI context when it is constructed here. Reports from
                // CopyDownloadToFileAsync's pool-thread continuations therefore still set the bar
                // on the UI thread.
                var progress = new Progress<int>(p => progressBar1.Value = p);
                await CopyDownloadToFileAsync(localFilePath + DownloadFileName, progress);
                progressBar1.Value = 100;
                labelMsg.Text = "";
            }
            else
            {
            }
        }

        /// <summary>Streams <see cref="downloadUrl"/> to <paramref name="target"/>, reporting percent.</summary>
        private async Task CopyDownloadToFileAsync(string target, IProgress<int> progress)
        {
            // The same 1 MB size is used for the FileStream's internal buffer and for the read
            // buffer.
            const int bufferSize = 1024 * 1024;  // 1 MB

            // ResponseHeadersRead returns once the headers arrive, so the body streams to disk
            // instead of being buffered in memory.
            using (HttpClient http = new HttpClient { Timeout = TimeSpan.FromMinutes(30) })
            using (HttpResponseMessage response = await http.GetAsync(downloadUrl,
                       HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
            {
                // A non-success status throws HttpRequestException before the target file is
                // created, so a bad URL leaves no empty file behind.
                response.EnsureSuccessStatusCode();

                long totalSize = response.Content.Headers.ContentLength ?? -1L;   // -1 = unknown

                using (Stream responseStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                using (FileStream fileStream = new FileStream(target, FileMode.Create, FileAccess.Write,
                           FileShare.None, bufferSize, useAsync: true))
                {
                    byte[] buffer = new byte[bufferSize];
                    long totalBytesRead = 0L;
                    int bytesRead;
                    int lastPercent = -1;

                    while ((bytesRead = await responseStream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                    {
                        await fileStream.WriteAsync(buffer, 0, bytesRead).ConfigureAwait(false);
                        totalBytesRead += bytesRead;

                        // With no Content-Length nothing is reported, and the bar stays where it
                        // was until the caller sets 100.
                        if (totalSize > 0)
                        {
                            // Multiplying before dividing keeps precision: 52,428,800 of
                            // 314,572,800 bytes gives 5,242,880,000 / 314,572,800 = 16. A percent
                            // is reported only when that integer changes, so a download makes at
                            // most 101 reports.
                            int percent = (int)(totalBytesRead * 100 / totalSize);
                            if (percent != lastPercent)
                            {
                                lastPercent = percent;
                                progress.Report(percent);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes a whole install folder recursively. It retries up to five times, a second apart,
        /// because files may still be locked. A missing or empty path is not an error. It runs on
        /// the caller's thread, so a locked folder blocks the UI for about five seconds before the
        /// IOException, which the install handlers catch and show.
        /// </summary>
        private void DeleteOldVersion(string folder)
        {
            labelMsg.Text = "Removing old version...";

            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                labelMsg.Text = "";
                return;
            }

            // Files can stay locked for a moment, so retry a few times.
            Exception lastError = null;
            // lastError is always set if the loop finishes, because every pass that does not
            // return goes through the catch.
            for (int attempt = 0; attempt < 5; attempt++)
            {
                try
                {
                    foreach (string file in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
                        File.SetAttributes(file, FileAttributes.Normal);   // readonly blocks Delete

                    Directory.Delete(folder, true);
                    labelMsg.Text = "";
                    return;
                }
                catch (Exception ex)
                {
                    lastError = ex;
                    Thread.Sleep(1000);
                }
            }

            labelMsg.Text = "";
            throw new IOException(
                "The old version in\n" + folder + "\ncould not be removed. " +
                "Close any program using it and try again.\n\n" + lastError.Message, lastError);
        }
        /// <summary>
        /// Walks up from a path looking for the plugin's own folder - the one sitting
        /// directly under ApplicationPlugins.
        /// </summary>
        private string GetPluginRootFolder(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) return null;

            // Both sides are normalised with GetFullPath and a trimmed trailing backslash, then
            // compared case-insensitively, so a parent written with different case or a trailing
            // slash still matches.
            string parent = Path.GetFullPath(extractFolder).TrimEnd('\\');
            string current = Path.GetDirectoryName(Path.GetFullPath(filePath));

            // Ends with null when the root is reached without meeting extractFolder. A file placed
            // directly in extractFolder also gives null, because the walk starts from its folder,
            // which is extractFolder itself.
            while (!string.IsNullOrEmpty(current))
            {
                string up = Path.GetDirectoryName(current);
                if (up != null && string.Equals(up.TrimEnd('\\'), parent, StringComparison.OrdinalIgnoreCase))
                    return current;
                current = up;
            }
            return null;
        }

        /// <summary>
        /// Opens localFilePath + DownloadFileName and writes every entry under extractFolder,
        /// overwriting files and creating folders as needed. The bar moves by entry count rather
        /// than by bytes. Like the download, it skips silently when localFilePath is missing.
        /// </summary>
        private async Task ExtractZipWithProgressAsync()
        {
            if (Directory.Exists(localFilePath))
            {
                labelMsg.Text = "ExtractFolder...";
                progressBar1.Value = 0;

                using (ZipArchive archive = ZipFile.OpenRead(localFilePath + DownloadFileName))
                {
                    int totalEntries = archive.Entries.Count;
                    int processed = 0;

                    // basePath gets a trailing separator, so a sibling folder whose name merely
                    // starts with the same text cannot pass the prefix test.
                    string basePath = Path.GetFullPath(extractFolder);
                    if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        basePath += Path.DirectorySeparatorChar;

                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        string destinationPath = Path.GetFullPath(Path.Combine(extractFolder, entry.FullName));
                        // An entry whose resolved path leaves extractFolder, for example through
                        // ..\ segments, stops the whole extraction. Files already written stay in
                        // place.
                        if (!destinationPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                            throw new IOException(
                                "The archive entry '" + entry.FullName + "' points outside " + extractFolder + ".");

                        // Zip directory entries have an empty Name because their FullName ends
                        // with a slash.
                        if (string.IsNullOrEmpty(entry.Name)) // directory
                        {
                            Directory.CreateDirectory(destinationPath);
                        }
                        else
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                            // Decompressing and writing each file runs on a pool thread, while the
                            // loop and the bar update stay on the UI thread.
                            await Task.Run(() => entry.ExtractToFile(destinationPath, overwrite: true));
                        }

                        processed++;
                        // For example, the 3rd of 7 entries gives 300 / 7 = 42. An archive with no
                        // entries never enters the loop, so there is no division by zero.
                        int percent = (processed * 100) / totalEntries;
                        progressBar1.Value = percent;
                    }
                }

                labelMsg.Text = ""; // Clear message
            }
            else
            {
            }
        }
        /// <summary>
        /// Deletes the sync database, finds installer.bat in a folder named Installer anywhere
        /// under the plugins tree, and starts it elevated and hidden through cmd. It does not wait
        /// for the batch to finish. Every error, including a missing batch, is only written to the
        /// console.
        /// </summary>
        private void RunServices()
        {
            try
            {
                // for New installer delete ProjectsSync.bD File.
                string filePath = @"C:\ProgramData\IFBIMDeskSync\SyncConfigurations\ProjectsSync.db";

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                    Console.WriteLine("DB file deleted successfully.");
                }
                else
                {
                    Console.WriteLine("DB file not found.");
                }

                // Base folder
                string windowsPath = @"C:\ProgramData\Autodesk\ApplicationPlugins";

                // Find installer.bat inside "Installer" folder
                string batchPath = Directory
                    .EnumerateFiles(windowsPath, "installer.bat", SearchOption.AllDirectories)
                    .FirstOrDefault(path =>
                        String.Equals(
                            Directory.GetParent(path).Name,
                            "Installer",
                            StringComparison.OrdinalIgnoreCase));

                // The arguments wrap the quoted path in one more pair of quotes, which cmd /c
                // strips, so paths with spaces survive. "< nul" gives the batch empty input, so a
                // pause or prompt in it cannot wait for a key.
                if (!string.IsNullOrEmpty(batchPath) && File.Exists(batchPath))
                {
                    // UseShellExecute is what lets Verb="runas" show the UAC prompt.
                    ProcessStartInfo info = new ProcessStartInfo
                    {
                        FileName = "cmd.exe",
                        Arguments = "/c \"\"" + batchPath + "\"\" < nul",
                        UseShellExecute = true,
                        Verb = "runas",
                        WorkingDirectory = Path.GetDirectoryName(batchPath),
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    try
                    {
                        using (Process process = new Process { StartInfo = info })
                        {
                            process.Start();
                        }
                    }
                    catch (System.ComponentModel.Win32Exception winEx)
                    {
                        if (winEx.NativeErrorCode == 1223) // Operation cancelled by user
                        {
                            Console.WriteLine("Administrator permission was cancelled.");
                        }
                        else
                        {
                            // Other launch failures reach the outer catch and are logged there, so
                            // RunServices never throws.
                            throw;
                        }
                    }
                }
                else
                {
                    Console.WriteLine("installer.bat not found.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Finds Uninstaller.bat in a folder named Installer and runs it elevated, waiting up to
        /// two minutes. A declined prompt or any other error is only logged, so callers go on to
        /// delete and replace the files either way.
        /// </summary>
        private void RunUnInstallServices()
        {
            try
            {
                // The service lives in a nested folder, so search the whole plugins tree.
                string batchPath = Directory
                    .EnumerateFiles(extractFolder, "Uninstaller.bat", SearchOption.AllDirectories)
                    .FirstOrDefault(path =>
                        String.Equals(
                            Directory.GetParent(path).Name, "Installer",
                            StringComparison.OrdinalIgnoreCase));

                if (!string.IsNullOrEmpty(batchPath) && File.Exists(batchPath))
                {
                    ProcessStartInfo info = new ProcessStartInfo
                    {
                        FileName = "cmd.exe",
                        Arguments = "/c \"\"" + batchPath + "\"\" < nul",
                        UseShellExecute = true,
                        Verb = "runas",
                        WorkingDirectory = Path.GetDirectoryName(batchPath),
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    using (Process process = new Process { StartInfo = info })
                    {
                        process.Start();
                        // Wait so the caller's folder delete doesn't race the uninstaller;
                        // two minutes bounds a wedged uninstaller.
                        process.WaitForExit(120000);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Treats the user as signed in when UserResponsePath holds JSON that Json.NET turns into a
        /// DataTable with a UserId column and at least one row; uid ends as the last row's value. A
        /// missing file, bad JSON or a missing column gives false. It also creates the
        /// Integrator_IMP folder under the Public profile.
        /// </summary>
        public bool checklogin()
        {

            bool logchk = false;
            try
            {
                string integratorFolder = @"C:\Users\Public\Integrator_IMP";
                if (!Directory.Exists(integratorFolder))
                {
                    Directory.CreateDirectory(integratorFolder);
                }

                localUserDetailsPath = UserResponsePath;
                dgv_login.Rows.Clear();
                if (File.Exists(localUserDetailsPath))
                {
                    string jsonString = File.ReadAllText(localUserDetailsPath);
                    DataTable dataTable = JsonConvert.DeserializeObject<DataTable>(jsonString);
                    foreach (DataRow row in dataTable.Rows)
                    {
                        uid = row["UserId"].ToString();
                        if (uid != null)
                        {
                            logchk = true;
                        }
                    }
                }
                else
                {
                    logchk = false;
                }

            }
            catch (Exception)
            {
                logchk = false;
            }
            return logchk;

        }

        /// <summary>
        /// Shows the login dialog again. A successful login reruns the version check with
        /// justLoggedIn set, so the installed service is re-registered. Cancelling keeps the form
        /// open only if the startup file check succeeded. Exceptions are discarded.
        /// </summary>
        private async void buttonLogOut_Click(object sender, EventArgs e)
        {
            try
            {
                Login login = new Login();
                DialogResult result = login.ShowDialog();
                if (result == DialogResult.OK)
                {
                    justLoggedIn = true;
                    await GetPluginVersion();
                }
                else if (result == DialogResult.Abort)
                {
                    DialogResult retryResult = login.ShowDialog();
                    // Login form was opened again after retry
                    if (retryResult == DialogResult.Cancel)
                    {
                        Close();
                    }
                    else if (retryResult == DialogResult.OK)
                    {
                        buttonLogOut.Visible = true;
                        Design();
                        justLoggedIn = true;
                        await GetPluginVersion();
                    }
                }
                else
                {
                    if (chklogin_)
                    {
                        // Still logged in - keep the app open.
                    }
                    else
                    {
                        Close();
                    }

                }
                login.Dispose();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The button text is its state: "Open" launches the installed exe, "Install" runs the
        /// installation and any other text does nothing. Install downloads the bundle from
        /// IFMeetsBundleUrl rather than through the update service. It then stops the listed
        /// processes, replaces iFMeetsFolder, checks the exe exists, clears the older layout, adds
        /// a desktop shortcut and deletes the zip.
        /// </summary>
        private async void buttoniFMeetsDesktop_Click(object sender, EventArgs e)
        {
            try
            {
                if (buttoniFMeetsDesktop.Text == "Open")
                {
                    if (File.Exists(iFMeetsExePath))
                    {
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = iFMeetsExePath,
                            WorkingDirectory = iFMeetsFolder,
                            UseShellExecute = true
                        });
                    }
                    else
                    {
                        MessageBox.Show("iFMeets.Desktop is not installed.");
                    }
                    return;
                }

                // The Current text set by GetPluginVersion returns here, as does Downloading....
                if (buttoniFMeetsDesktop.Text != "Install") return;

                DialogResult confirm = MessageBox.Show(
                    "iFMeets and the Meeting Detector will be closed while this is installed.\n\n" +
                    "Any meeting being recorded now will stop.\n\n" +
                    "The download is around 300 MB.\n\n" +
                    "Click Yes to continue, or No to cancel.",
                    "Plugin Installer",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);
                if (confirm != DialogResult.Yes) return;

                // Disabled with a busy text so a second click cannot start another download that
                // would overwrite the shared download fields.
                buttoniFMeetsDesktop.Enabled = false;
                buttoniFMeetsDesktop.Text = "Downloading...";

                // One bundle: iFMeets (desktop app) plus the MeetingDetector.
                downloadUrl = IFMeetsBundleUrl;
                DownloadFileName = IFMeetsZipName;

                labelMsg.Text = "";
                progressBar1.Value = 0;

                // Needed because DownloadFileWithProgressAsync and ExtractZipWithProgressAsync
                // skip silently when this folder is missing.
                Directory.CreateDirectory(localFilePath);
                await DownloadFileWithProgressAsync();   // the old app goes only once the new one is here

                // Close anything holding the old exe / its bundled DLLs open before extracting over it.
                StopIFMeetsProcesses();
                // The processes are stopped first, since a running exe would keep its folder
                // locked and make DeleteOldVersion give up after five tries.
                DeleteOldVersion(iFMeetsFolder);

                await ExtractZipWithProgressAsync();

                // Make sure the unpack produced the exe.
                if (!File.Exists(iFMeetsExePath))
                    throw new InvalidOperationException(
                        "The bundle unpacked but " + iFMeetsExePath + " is not there. " +
                        "The download may be incomplete - please try again.");

                // Legacy cleanup runs only after the new exe is confirmed, so a bad bundle leaves
                // the older install in place.
                RemoveLegacyIFMeetsInstall();
                CreateIFMeetsDesktopShortcut();

                // Tidy the now-unpacked zip.
                try { File.Delete(localFilePath + IFMeetsZipName); } catch { }

                progressBar1.Value = 0;
                labelMsg.Text = "";

                MessageBox.Show("iFMeets.Desktop installed successfully!", "Success",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Switching to Open makes the next click launch the app instead of reinstalling
                // it.
                buttoniFMeetsDesktop.Text = "Open";
                buttoniFMeetsDesktop.Enabled = true;
            }
            catch (HttpRequestException netEx)
            {
                // Non-success statuses from EnsureSuccessStatusCode and transport errors land
                // here. Both handlers restore Install so the user can retry.
                MessageBox.Show("Download failed: " + netEx.Message, "Network Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                labelMsg.Text = "";
                progressBar1.Value = 0;
                buttoniFMeetsDesktop.Text = "Install";
                buttoniFMeetsDesktop.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                labelMsg.Text = "";
                progressBar1.Value = 0;
                buttoniFMeetsDesktop.Text = "Install";
                buttoniFMeetsDesktop.Enabled = true;
            }
        }

        /// <summary>
        /// Kills everything that could be holding iFMeets' files open, so the extract-over can succeed.
        /// Best effort: processes already gone, or owned by another user, are ignored.
        /// </summary>
        private void StopIFMeetsProcesses()
        {
            labelMsg.Text = "Closing iFMeets...";

            // Names are given without the .exe suffix, as GetProcessesByName expects.
            string[] processNames =
            {
                "iFMeets.Desktop",
                "iFMeetsDesktop",
                "MeetingDetector",
                "IfsAi.JoinService",
                "IfsAi.Bot"
            };

            foreach (string processName in processNames)
            {
                try
                {
                    foreach (Process process in Process.GetProcessesByName(processName))
                    {
                        try
                        {
                            // Kill returns before the process has exited. The wait of up to 10
                            // seconds lets its file handles close before the folder is deleted.
                            process.Kill();
                            process.WaitForExit(10000);
                        }
                        catch
                        {
                            // Already gone, or running under another account.
                        }
                        finally
                        {
                            process.Dispose();
                        }
                    }
                }
                catch
                {
                    // Process query can fail; skip rather than abort.
                }
            }

            labelMsg.Text = "";
        }

        /// <summary>
        /// Removes the old single-exe install and its desktop copy.
        /// </summary>
        private void RemoveLegacyIFMeetsInstall()
        {
            try
            {
                // A separate folder from iFMeetsFolder. A locked file here is ignored so that it
                // cannot undo an install that already succeeded.
                string legacyFolder = @"C:\ProgramData\Autodesk\ApplicationPlugins\iFMeetsDesktop";
                if (Directory.Exists(legacyFolder))
                    Directory.Delete(legacyFolder, true);
            }
            catch
            {
                // A locked loose file shouldn't stop the Desktop app coming up.
            }

            try
            {
                string legacyShortcut = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                    "iFMeetsDesktop.exe");
                // The desktop holds a loose exe copy, not a shortcut, so it is deleted by its .exe
                // name.
                if (File.Exists(legacyShortcut)) File.Delete(legacyShortcut);
            }
            catch
            {
            }
        }

        /// Points an "iFMeets" desktop shortcut at the bundled exe.
        private void CreateIFMeetsDesktopShortcut()
        {
            try
            {
                // Late-bound COM: the WScript.Shell ProgID yields a type only when Windows Script
                // Host is registered; if not, no shortcut is made.
                Type shellType = Type.GetTypeFromProgID("WScript.Shell");
                if (shellType == null) return;

                string shortcutPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                    "iFMeets.lnk");

                // dynamic dispatch calls the COM object's CreateShortcut and Save by name. Save
                // writes iFMeets.lnk, replacing an existing file of that name.
                dynamic shell = Activator.CreateInstance(shellType);
                dynamic shortcut = shell.CreateShortcut(shortcutPath);
                shortcut.TargetPath = iFMeetsExePath;
                shortcut.WorkingDirectory = iFMeetsFolder;
                shortcut.Description = "iFMeets Desktop";
                shortcut.Save();
            }
            catch
            {
                // A missing shortcut shouldn't fail an otherwise good install.
            }
        }
    }
}
