namespace galvaRio
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.labelServicesNewVer = new System.Windows.Forms.Label();
            this.labelServices = new System.Windows.Forms.Label();
            this.buttonServices = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.labelMsg = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.panelService = new System.Windows.Forms.Panel();
            this.labelServicesMsg = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.buttoniFMeetsDesktop = new System.Windows.Forms.Button();
            this.label111 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.labelIfMeetDesktop = new System.Windows.Forms.Label();
            this.panelRevit = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.labelRevitNewVer = new System.Windows.Forms.Label();
            this.buttonRevit = new System.Windows.Forms.Button();
            this.labelRevit = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.panelNavis = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.labelNavisNewVer = new System.Windows.Forms.Label();
            this.buttonNavis = new System.Windows.Forms.Button();
            this.labelNavis = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panelTitle = new System.Windows.Forms.Panel();
            this.buttonLogOut = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panelService.SuspendLayout();
            this.panelRevit.SuspendLayout();
            this.panelNavis.SuspendLayout();
            this.panelTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.labelMsg);
            this.panel1.Controls.Add(this.progressBar1);
            this.panel1.Controls.Add(this.panelService);
            this.panel1.Controls.Add(this.panelRevit);
            this.panel1.Controls.Add(this.panelNavis);
            this.panel1.Controls.Add(this.panelTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(472, 530);
            this.panel1.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelServicesMsg);
            this.panel2.Controls.Add(this.label10);
            this.panel2.Controls.Add(this.label11);
            this.panel2.Controls.Add(this.labelServicesNewVer);
            this.panel2.Controls.Add(this.labelServices);
            this.panel2.Controls.Add(this.buttonServices);
            this.panel2.Controls.Add(this.label14);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 330);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(472, 100);
            this.panel2.TabIndex = 6;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Cambria", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = System.Drawing.Color.Red;
            this.label10.Location = new System.Drawing.Point(15, 112);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(0, 12);
            this.label10.TabIndex = 11;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(-90, 137);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(601, 13);
            this.label11.TabIndex = 10;
            this.label11.Text = "___________________________________________________________________________________________________";
            // 
            // labelServicesNewVer
            // 
            this.labelServicesNewVer.AutoSize = true;
            this.labelServicesNewVer.Font = new System.Drawing.Font("Cambria", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelServicesNewVer.ForeColor = System.Drawing.Color.Red;
            this.labelServicesNewVer.Location = new System.Drawing.Point(343, 31);
            this.labelServicesNewVer.Name = "labelServicesNewVer";
            this.labelServicesNewVer.Size = new System.Drawing.Size(13, 15);
            this.labelServicesNewVer.TabIndex = 9;
            this.labelServicesNewVer.Text = "*";
            this.toolTip1.SetToolTip(this.labelServicesNewVer, "A new version is available. Please update to the latest version for a better experience.");
            this.labelServicesNewVer.Visible = false;
            // 
            // labelServices
            // 
            this.labelServices.AutoSize = true;
            this.labelServices.Font = new System.Drawing.Font("Cambria", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelServices.ForeColor = System.Drawing.Color.Brown;
            this.labelServices.Location = new System.Drawing.Point(268, 29);
            this.labelServices.Name = "labelServices";
            this.labelServices.Size = new System.Drawing.Size(49, 17);
            this.labelServices.TabIndex = 7;
            this.labelServices.Text = "1.0.1.0";
            // 
            // buttonServices
            // 
            this.buttonServices.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonServices.Font = new System.Drawing.Font("Cambria", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonServices.Location = new System.Drawing.Point(362, 20);
            this.buttonServices.Name = "buttonServices";
            this.buttonServices.Size = new System.Drawing.Size(97, 31);
            this.buttonServices.TabIndex = 8;
            this.buttonServices.Text = "Install";
            this.buttonServices.UseVisualStyleBackColor = true;
            this.buttonServices.Click += new System.EventHandler(this.buttonServices_Click);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Font = new System.Drawing.Font("Cambria", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label14.ForeColor = System.Drawing.Color.Brown;
            this.label14.Location = new System.Drawing.Point(12, 29);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(114, 17);
            this.label14.TabIndex = 3;
            this.label14.Text = "Services installer";
            // 
            // labelMsg
            // 
            this.labelMsg.AutoSize = true;
            this.labelMsg.Font = new System.Drawing.Font("Cambria", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMsg.ForeColor = System.Drawing.Color.Red;
            this.labelMsg.Location = new System.Drawing.Point(12, 467);
            this.labelMsg.Name = "labelMsg";
            this.labelMsg.Size = new System.Drawing.Size(8, 12);
            this.labelMsg.TabIndex = 5;
            this.labelMsg.Text = ".";
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar1.Location = new System.Drawing.Point(0, 495);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(472, 35);
            this.progressBar1.TabIndex = 4;
            // 
            // panelService
            // 
            this.panelService.Controls.Add(this.label8);
            this.panelService.Controls.Add(this.buttoniFMeetsDesktop);
            this.panelService.Controls.Add(this.label111);
            this.panelService.Controls.Add(this.label4);
            this.panelService.Controls.Add(this.labelIfMeetDesktop);
            this.panelService.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelService.Location = new System.Drawing.Point(0, 230);
            this.panelService.Name = "panelService";
            this.panelService.Size = new System.Drawing.Size(472, 100);
            this.panelService.TabIndex = 3;
            // 
            // labelServicesMsg
            // 
            this.labelServicesMsg.AutoSize = true;
            this.labelServicesMsg.Font = new System.Drawing.Font("Cambria", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelServicesMsg.ForeColor = System.Drawing.Color.Red;
            this.labelServicesMsg.Location = new System.Drawing.Point(15, 63);
            this.labelServicesMsg.Name = "labelServicesMsg";
            this.labelServicesMsg.Size = new System.Drawing.Size(0, 15);
            this.labelServicesMsg.TabIndex = 11;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(-90, 137);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(601, 13);
            this.label8.TabIndex = 10;
            this.label8.Text = "___________________________________________________________________________________________________";
            // 
            // buttoniFMeetsDesktop
            // 
            this.buttoniFMeetsDesktop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttoniFMeetsDesktop.Font = new System.Drawing.Font("Cambria", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttoniFMeetsDesktop.Location = new System.Drawing.Point(362, 23);
            this.buttoniFMeetsDesktop.Name = "buttoniFMeetsDesktop";
            this.buttoniFMeetsDesktop.Size = new System.Drawing.Size(97, 31);
            this.buttoniFMeetsDesktop.TabIndex = 8;
            this.buttoniFMeetsDesktop.Text = "Install";
            this.buttoniFMeetsDesktop.UseVisualStyleBackColor = true;
            this.buttoniFMeetsDesktop.Click += new System.EventHandler(this.buttoniFMeetsDesktop_Click);
            // 
            // label111
            // 
            this.label111.AutoSize = true;
            this.label111.Font = new System.Drawing.Font("Cambria", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label111.ForeColor = System.Drawing.Color.Red;
            this.label111.Location = new System.Drawing.Point(343, 32);
            this.label111.Name = "label111";
            this.label111.Size = new System.Drawing.Size(13, 15);
            this.label111.TabIndex = 9;
            this.label111.Text = "*";
            this.toolTip1.SetToolTip(this.label111, "A new version is available. Please update to the latest version for a better experience.");
            this.label111.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Cambria", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.Brown;
            this.label4.Location = new System.Drawing.Point(12, 29);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(112, 17);
            this.label4.TabIndex = 3;
            this.label4.Text = "iFMeets.Desktop";
            // 
            // labelIfMeetDesktop
            // 
            this.labelIfMeetDesktop.AutoSize = true;
            this.labelIfMeetDesktop.Font = new System.Drawing.Font("Cambria", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelIfMeetDesktop.ForeColor = System.Drawing.Color.Brown;
            this.labelIfMeetDesktop.Location = new System.Drawing.Point(268, 31);
            this.labelIfMeetDesktop.Name = "labelIfMeetDesktop";
            this.labelIfMeetDesktop.Size = new System.Drawing.Size(49, 17);
            this.labelIfMeetDesktop.TabIndex = 7;
            this.labelIfMeetDesktop.Text = "1.0.0.1";
            // 
            // panelRevit
            // 
            this.panelRevit.Controls.Add(this.label7);
            this.panelRevit.Controls.Add(this.labelRevitNewVer);
            this.panelRevit.Controls.Add(this.buttonRevit);
            this.panelRevit.Controls.Add(this.labelRevit);
            this.panelRevit.Controls.Add(this.label3);
            this.panelRevit.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelRevit.Location = new System.Drawing.Point(0, 130);
            this.panelRevit.Name = "panelRevit";
            this.panelRevit.Size = new System.Drawing.Size(472, 100);
            this.panelRevit.TabIndex = 2;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(-59, 134);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(601, 13);
            this.label7.TabIndex = 9;
            this.label7.Text = "___________________________________________________________________________________________________";
            // 
            // labelRevitNewVer
            // 
            this.labelRevitNewVer.AutoSize = true;
            this.labelRevitNewVer.Font = new System.Drawing.Font("Cambria", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRevitNewVer.ForeColor = System.Drawing.Color.Red;
            this.labelRevitNewVer.Location = new System.Drawing.Point(343, 32);
            this.labelRevitNewVer.Name = "labelRevitNewVer";
            this.labelRevitNewVer.Size = new System.Drawing.Size(13, 15);
            this.labelRevitNewVer.TabIndex = 8;
            this.labelRevitNewVer.Text = "*";
            this.toolTip1.SetToolTip(this.labelRevitNewVer, "A new version is available. Please update to the latest version for a better experience.");
            this.labelRevitNewVer.Visible = false;
            // 
            // buttonRevit
            // 
            this.buttonRevit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRevit.Font = new System.Drawing.Font("Cambria", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRevit.Location = new System.Drawing.Point(362, 24);
            this.buttonRevit.Name = "buttonRevit";
            this.buttonRevit.Size = new System.Drawing.Size(97, 31);
            this.buttonRevit.TabIndex = 7;
            this.buttonRevit.Text = "Install";
            this.buttonRevit.UseVisualStyleBackColor = true;
            this.buttonRevit.Click += new System.EventHandler(this.buttonRevit_Click);
            // 
            // labelRevit
            // 
            this.labelRevit.AutoSize = true;
            this.labelRevit.Font = new System.Drawing.Font("Cambria", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRevit.ForeColor = System.Drawing.Color.Brown;
            this.labelRevit.Location = new System.Drawing.Point(268, 30);
            this.labelRevit.Name = "labelRevit";
            this.labelRevit.Size = new System.Drawing.Size(49, 17);
            this.labelRevit.TabIndex = 6;
            this.labelRevit.Text = "1.0.0.1";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Cambria", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.Brown;
            this.label3.Location = new System.Drawing.Point(12, 30);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(83, 17);
            this.label3.TabIndex = 2;
            this.label3.Text = "Revit plugin";
            // 
            // panelNavis
            // 
            this.panelNavis.Controls.Add(this.label9);
            this.panelNavis.Controls.Add(this.label6);
            this.panelNavis.Controls.Add(this.labelNavisNewVer);
            this.panelNavis.Controls.Add(this.buttonNavis);
            this.panelNavis.Controls.Add(this.labelNavis);
            this.panelNavis.Controls.Add(this.label2);
            this.panelNavis.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelNavis.Location = new System.Drawing.Point(0, 30);
            this.panelNavis.Name = "panelNavis";
            this.panelNavis.Size = new System.Drawing.Size(472, 100);
            this.panelNavis.TabIndex = 1;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(-64, 69);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(0, 13);
            this.label9.TabIndex = 9;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(-7, 131);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(601, 13);
            this.label6.TabIndex = 8;
            this.label6.Text = "___________________________________________________________________________________________________";
            // 
            // labelNavisNewVer
            // 
            this.labelNavisNewVer.AutoSize = true;
            this.labelNavisNewVer.Font = new System.Drawing.Font("Cambria", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNavisNewVer.ForeColor = System.Drawing.Color.Red;
            this.labelNavisNewVer.Location = new System.Drawing.Point(343, 26);
            this.labelNavisNewVer.Name = "labelNavisNewVer";
            this.labelNavisNewVer.Size = new System.Drawing.Size(13, 15);
            this.labelNavisNewVer.TabIndex = 7;
            this.labelNavisNewVer.Text = "*";
            this.toolTip1.SetToolTip(this.labelNavisNewVer, "A new version is available. Please update to the latest version for a better experience.");
            this.labelNavisNewVer.Visible = false;
            // 
            // buttonNavis
            // 
            this.buttonNavis.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonNavis.Font = new System.Drawing.Font("Cambria", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonNavis.Location = new System.Drawing.Point(362, 18);
            this.buttonNavis.Name = "buttonNavis";
            this.buttonNavis.Size = new System.Drawing.Size(97, 31);
            this.buttonNavis.TabIndex = 6;
            this.buttonNavis.Text = "Install";
            this.buttonNavis.UseVisualStyleBackColor = true;
            this.buttonNavis.Click += new System.EventHandler(this.buttonNavis_Click);
            // 
            // labelNavis
            // 
            this.labelNavis.AutoSize = true;
            this.labelNavis.Font = new System.Drawing.Font("Cambria", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNavis.ForeColor = System.Drawing.Color.Brown;
            this.labelNavis.Location = new System.Drawing.Point(268, 24);
            this.labelNavis.Name = "labelNavis";
            this.labelNavis.Size = new System.Drawing.Size(49, 17);
            this.labelNavis.TabIndex = 5;
            this.labelNavis.Text = "1.0.0.1";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Cambria", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Brown;
            this.label2.Location = new System.Drawing.Point(12, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(119, 17);
            this.label2.TabIndex = 1;
            this.label2.Text = "Naviswork plugin";
            // 
            // panelTitle
            // 
            this.panelTitle.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.panelTitle.Controls.Add(this.buttonLogOut);
            this.panelTitle.Controls.Add(this.button_Close);
            this.panelTitle.Controls.Add(this.label5);
            this.panelTitle.Controls.Add(this.label1);
            this.panelTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTitle.Location = new System.Drawing.Point(0, 0);
            this.panelTitle.Name = "panelTitle";
            this.panelTitle.Size = new System.Drawing.Size(472, 30);
            this.panelTitle.TabIndex = 0;
            // 
            // buttonLogOut
            // 
            this.buttonLogOut.BackColor = System.Drawing.SystemColors.Control;
            this.buttonLogOut.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonLogOut.BackgroundImage")));
            this.buttonLogOut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonLogOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLogOut.Font = new System.Drawing.Font("Times New Roman", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLogOut.ForeColor = System.Drawing.Color.Black;
            this.buttonLogOut.Location = new System.Drawing.Point(415, 5);
            this.buttonLogOut.Name = "buttonLogOut";
            this.buttonLogOut.Size = new System.Drawing.Size(22, 22);
            this.buttonLogOut.TabIndex = 188;
            this.toolTip1.SetToolTip(this.buttonLogOut, "LogOut");
            this.buttonLogOut.UseVisualStyleBackColor = false;
            this.buttonLogOut.Visible = false;
            this.buttonLogOut.Click += new System.EventHandler(this.buttonLogOut_Click);
            // 
            // button_Close
            // 
            this.button_Close.BackColor = System.Drawing.SystemColors.Control;
            this.button_Close.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Close.Font = new System.Drawing.Font("Times New Roman", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_Close.ForeColor = System.Drawing.Color.Black;
            this.button_Close.Location = new System.Drawing.Point(443, 5);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(22, 22);
            this.button_Close.TabIndex = 187;
            this.button_Close.Text = "X";
            this.toolTip1.SetToolTip(this.button_Close, "Close");
            this.button_Close.UseVisualStyleBackColor = false;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Cambria", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point(267, 7);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(71, 19);
            this.label5.TabIndex = 4;
            this.label5.Text = "Versions";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Cambria", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(13, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(248, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "zenvoNia apps plugin installer";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(472, 530);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panelService.ResumeLayout(false);
            this.panelService.PerformLayout();
            this.panelRevit.ResumeLayout(false);
            this.panelRevit.PerformLayout();
            this.panelNavis.ResumeLayout(false);
            this.panelNavis.PerformLayout();
            this.panelTitle.ResumeLayout(false);
            this.panelTitle.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelMsg;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Panel panelService;
        private System.Windows.Forms.Button buttonServices;
        private System.Windows.Forms.Label labelServices;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panelRevit;
        private System.Windows.Forms.Button buttonRevit;
        private System.Windows.Forms.Label labelRevit;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panelNavis;
        private System.Windows.Forms.Button buttonNavis;
        private System.Windows.Forms.Label labelNavis;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panelTitle;
        private System.Windows.Forms.Button button_Close;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelServicesNewVer;
        private System.Windows.Forms.Label labelRevitNewVer;
        private System.Windows.Forms.Label labelNavisNewVer;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonLogOut;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label labelServicesMsg;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label111;
        private System.Windows.Forms.Label labelIfMeetDesktop;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Button buttoniFMeetsDesktop;
    }
}
