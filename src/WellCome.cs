/*
 * A borderless, centered splash form shows one image, gets rounded corners once loaded, and closes
 * itself five seconds later. It also holds a service-install path: DownLoadiFieldServices asks
 * InstallerApiClient for the "BackgroundService" link and stores the file name, version and URL in
 * fields. Then, only when the services folder is missing, it downloads the archive into the
 * plugins folder and unpacks it there. The download and extract steps read those shared fields, so
 * they must run after the link is fetched and in that order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Data;

namespace galvaRio
{
    public class WellCome : Form
    {
        /// <summary>
        /// Both paths name the same folder and end in a backslash, so appending DownloadFileName
        /// gives the archive path, and the archive is unpacked beside itself.
        /// </summary>
        readonly string localFilePath = @"C:\ProgramData\Autodesk\ApplicationPlugins\";
        readonly string extractFolder = @"C:\ProgramData\Autodesk\ApplicationPlugins\";
        private string DownloadFileName = "";
        private string FileVersion = "";
        private string downloadUrl = "";
        DataTable Details_DT = new DataTable();
        private IContainer components = null;
        private PictureBox pictureBox1;

        public WellCome()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Four 90-degree arcs of 40 px diameter, one per corner, go clockwise from the top-left at
        /// 180 degrees. The closed figure becomes the window Region, which clips everything outside
        /// the rounded outline. It reads ClientRectangle, so it must run once the form has its
        /// size.
        /// </summary>
        private void Design()
        {
            int Radius = 40;
            Rectangle Rect = ClientRectangle;
            GraphicsPath Gp = new GraphicsPath();
            Gp.AddArc(Rect.X, Rect.Y, Radius, Radius, 180, 90);
            Gp.AddArc(Rect.Right - Radius, Rect.Y, Radius, Radius, 270, 90);
            Gp.AddArc(Rect.Right - Radius, Rect.Bottom - Radius, Radius, Radius, 0, 90);
            Gp.AddArc(Rect.X, Rect.Bottom - Radius, Radius, Radius, 90, 90);
            Gp.CloseFigure();
            Region = new Region(Gp);
            Gp.Dispose();
        }
        Timer timer;
        private void WellCome_Load(object sender, EventArgs e)
        {
            Design();
            timer = new Timer();
            // 5000 ms gives five seconds. A WinForms Timer ticks on the UI thread, so Close can be
            // called directly.
            timer.Interval = 5000;
            timer.Tick += Timer_Tick;
            timer.Start();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stop the timer and close the splash form
            timer.Stop();
            this.Close();

        }


        /// <summary>
        /// Being async void, nothing can await it, so every failure, whether from the API, the
        /// network or the zip, is caught here and shown in a message box.
        /// </summary>
        private async void DownLoadiFieldServices()
        {
            try
            {
                var response = await InstallerApiClient.GetDownloadUrlAsync("BackgroundService");
                DownloadFileName = response.FileName;
                FileVersion = response.Version;
                downloadUrl = response.DownloadUrl;
                var servicesFolder = @"C:\ProgramData\Autodesk\ApplicationPlugins\zenvoNia Services\";
                // When the services folder already exists, nothing is downloaded or extracted.
                if (!Directory.Exists(servicesFolder))
                {
                   await DownloadFileWithProgressAsync();
                   await ExtractZipWithProgressAsync();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Service download failed:\n" + ex.Message, "Plugin Installer",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async Task DownloadFileWithProgressAsync()
        {
            // If the plugins folder is absent, both this step and the extraction return without
            // doing anything.
            if (Directory.Exists(localFilePath))
            {
                if (string.IsNullOrEmpty(downloadUrl))
                    throw new InvalidOperationException("No download URL was returned by the update service.");
                // ResponseHeadersRead streams the body straight into the file instead of buffering
                // it, and the timeout allows up to 30 minutes.
                using (HttpClient http = new HttpClient { Timeout = TimeSpan.FromMinutes(30) })
                using (HttpResponseMessage response = await http.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    using (FileStream fileStream = new FileStream(localFilePath + DownloadFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        await responseStream.CopyToAsync(fileStream);
                    }
                }
            }
            else { }
        }


        private  async Task ExtractZipWithProgressAsync()
        {
            if (Directory.Exists(localFilePath))
            {
                using (ZipArchive archive = ZipFile.OpenRead(localFilePath + DownloadFileName))
                {
                    int totalEntries = archive.Entries.Count;

                    string basePath = Path.GetFullPath(extractFolder);
                    // The trailing separator keeps the prefix check from accepting a sibling
                    // folder whose name merely starts the same way.
                    if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        basePath += Path.DirectorySeparatorChar;

                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // An entry such as "..\x.dll" resolves above the folder and throws, which
                        // stops the loop. Entries already written stay on disk.
                        string destinationPath = Path.GetFullPath(Path.Combine(extractFolder, entry.FullName));
                        if (!destinationPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                            throw new IOException(
                                "The archive entry '" + entry.FullName + "' points outside " + extractFolder + ".");

                        // Zip directory entries have an empty Name because their full name ends in
                        // a slash.
                        if (string.IsNullOrEmpty(entry.Name))
                        {
                            // It's a directory, create it
                            Directory.CreateDirectory(destinationPath);
                        }
                        else
                        {
                            // It's a file, extract it
                            Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                            // Extraction runs on the thread pool to keep the form responsive, and
                            // it overwrites existing files.
                            await Task.Run(() => entry.ExtractToFile(destinationPath, overwrite: true));
                        }
                    }
                }

            }
            else { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Wiring Load to WellCome_Load here is what starts the rounding and the close timer.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WellCome));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(99, 65);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(274, 66);
            this.pictureBox1.TabIndex = 185;
            this.pictureBox1.TabStop = false;
            // 
            // WellCome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(472, 203);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WellCome";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WellCome";
            this.Load += new System.EventHandler(this.WellCome_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
