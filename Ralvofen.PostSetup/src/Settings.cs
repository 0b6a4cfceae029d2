/*
 * Shows a fixed-size post-install form that collects a web service base address and an
 * installation folder. On load the folder defaults to the executable's directory; it can be
 * changed with a folder dialog, and the address can be probed with the Test button. Saving checks
 * that the folder holds all three config files and that the address is a well-formed absolute URI.
 * It then grants Modify access to Everyone on the folder and the database file, and rewrites the
 * crawler, mailer and admin configs through their ConfigUpdater subclasses, in that order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.AccessControl;
using System.Windows.Forms;

namespace Ralvofen.PostSetup
{
    public class Settings : Form
    {
        /// <summary>
        /// These names are looked for by IsRalvofenFolder and are passed to each updater as paths
        /// relative to the installation folder.
        /// </summary>
        private const string mailerConfig = "Ralvofen.Mailer.exe.config";
        private const string crawlerConfig = "Ralvofen.Crawler.exe.config";
        private const string adminConfig = "Ralvofen.Admin.exe.config";
        /// <summary>
        /// Used only by the Test button, so the probe reaches the publishing service path, which is
        /// the same path the crawler updater writes.
        /// </summary>
        private const string servicePath = "/Services/PublishingService.asmx";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button saveSettings;
        private FolderBrowserDialog folderBrowserDialog;
        private TextBox installationFolder;
        private TextBox webServiceAddress;
        private Label webServiceLabel;
        private Label installationFolderLabel;
        private Button testWS;
        private Button browseFolder;
        private GroupBox groupBox1;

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
            this.saveSettings = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.installationFolder = new System.Windows.Forms.TextBox();
            this.webServiceAddress = new System.Windows.Forms.TextBox();
            this.webServiceLabel = new System.Windows.Forms.Label();
            this.installationFolderLabel = new System.Windows.Forms.Label();
            this.testWS = new System.Windows.Forms.Button();
            this.browseFolder = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // saveSettings
            // 
            this.saveSettings.Location = new System.Drawing.Point(591, 94);
            this.saveSettings.Name = "saveSettings";
            this.saveSettings.Size = new System.Drawing.Size(91, 23);
            this.saveSettings.TabIndex = 0;
            this.saveSettings.Text = "Save Settings";
            this.saveSettings.UseVisualStyleBackColor = true;
            this.saveSettings.Click += new System.EventHandler(this.saveSettings_Click);
            // 
            // installationFolder
            // 
            this.installationFolder.Location = new System.Drawing.Point(125, 45);
            this.installationFolder.Name = "installationFolder";
            this.installationFolder.Size = new System.Drawing.Size(475, 20);
            this.installationFolder.TabIndex = 1;
            // 
            // webServiceAddress
            // 
            this.webServiceAddress.Location = new System.Drawing.Point(125, 19);
            this.webServiceAddress.Name = "webServiceAddress";
            this.webServiceAddress.Size = new System.Drawing.Size(475, 20);
            this.webServiceAddress.TabIndex = 2;
            // 
            // webServiceLabel
            // 
            this.webServiceLabel.AutoSize = true;
            this.webServiceLabel.Location = new System.Drawing.Point(6, 22);
            this.webServiceLabel.Name = "webServiceLabel";
            this.webServiceLabel.Size = new System.Drawing.Size(113, 13);
            this.webServiceLabel.TabIndex = 4;
            this.webServiceLabel.Text = "Web Service Address:";
            // 
            // installationFolderLabel
            // 
            this.installationFolderLabel.AutoSize = true;
            this.installationFolderLabel.Location = new System.Drawing.Point(6, 48);
            this.installationFolderLabel.Name = "installationFolderLabel";
            this.installationFolderLabel.Size = new System.Drawing.Size(92, 13);
            this.installationFolderLabel.TabIndex = 5;
            this.installationFolderLabel.Text = "Installation Folder:";
            // 
            // testWS
            // 
            this.testWS.Location = new System.Drawing.Point(606, 17);
            this.testWS.Name = "testWS";
            this.testWS.Size = new System.Drawing.Size(56, 23);
            this.testWS.TabIndex = 6;
            this.testWS.Text = "Test";
            this.testWS.UseVisualStyleBackColor = true;
            this.testWS.Click += new System.EventHandler(this.testWS_Click);
            // 
            // browseFolder
            // 
            this.browseFolder.Location = new System.Drawing.Point(606, 43);
            this.browseFolder.Name = "browseFolder";
            this.browseFolder.Size = new System.Drawing.Size(56, 23);
            this.browseFolder.TabIndex = 7;
            this.browseFolder.Text = "Browse";
            this.browseFolder.UseVisualStyleBackColor = true;
            this.browseFolder.Click += new System.EventHandler(this.browseFolder_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.webServiceAddress);
            this.groupBox1.Controls.Add(this.browseFolder);
            this.groupBox1.Controls.Add(this.testWS);
            this.groupBox1.Controls.Add(this.installationFolder);
            this.groupBox1.Controls.Add(this.installationFolderLabel);
            this.groupBox1.Controls.Add(this.webServiceLabel);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(670, 76);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "File Server Settings";
            // 
            // Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(694, 132);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.saveSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(707, 169);
            this.MinimumSize = new System.Drawing.Size(700, 160);
            this.Name = "Settings";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Ralvofen Post-Install Settings";
            this.Load += new System.EventHandler(this.Settings_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        public Settings()
        {
            InitializeComponent();

            // The window icon is built from an embedded 48x48 bitmap resource through a native
            // icon handle.
            Bitmap bmp = Ralvofen.PostSetup.Properties.Resources.logo_48_48;
            this.Icon = Icon.FromHandle(bmp.GetHicon());
        }

        private void testWS_Click(object sender, EventArgs e)
        {
            string url = webServiceAddress.Text;

            // Rejects empty or relative input before any network call; for example "host/app" is
            // not absolute and stops here.
            if (string.IsNullOrEmpty(url) || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                MessageBox.Show("Please enter a valid web service address.", "Connection Unsuccessful", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            url = url.TrimEnd('/') + servicePath;

            try
            {
                WebRequest req = WebRequest.Create(url);

                // A response that arrives is closed at once. Connection failures and error status
                // codes surface as WebException, and only that type is handled here.
                req.GetResponse().Close();
            }
            catch (WebException)
            {
                MessageBox.Show("Ralvofen was unable to connect to your web services. Please check that the services are running and that your firewall is configured correctly.", "Connection Unsuccessful", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            MessageBox.Show("Ralvofen was able to connect to your web services successfully.", "Connection Successful", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void browseFolder_Click(object sender, EventArgs e)
        {
            // The dialog opens at the typed folder only when that folder exists; otherwise nothing
            // is preselected.
            folderBrowserDialog.SelectedPath = Directory.Exists(installationFolder.Text) ? installationFolder.Text : string.Empty;
            var result = folderBrowserDialog.ShowDialog();

            // Cancelling leaves the typed folder unchanged.
            if (result != DialogResult.OK)
            {
                return;
            }

            installationFolder.Text = folderBrowserDialog.SelectedPath;
        }

        private void saveSettings_Click(object sender, EventArgs e)
        {
            // The folder is checked before the address, so when both inputs are wrong the folder
            // error is the one shown.
            if (!IsRalvofenFolder())
            {
                MessageBox.Show("The selected folder does not appear to contain Ralvofen configuration information. Please check that is the root Ralvofen folder.", "Incorrect Folder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            string url = webServiceAddress.Text;

            if (string.IsNullOrEmpty(url) || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                MessageBox.Show("Please enter a valid web service address.", "Invalid Web Service Address", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The steps run in order, and any exception stops the rest. For example, a failure in
            // the mailer update leaves the crawler config already saved and the admin config
            // untouched.
            try
            {
                SetFolderPermissions();
                SetDbPermissions();

                CrawlerConfigUpdater crawler = new CrawlerConfigUpdater();
                crawler.Update(crawlerConfig, installationFolder.Text, webServiceAddress.Text);
                MailerConfigUpdater mailer = new MailerConfigUpdater();
                mailer.Update(mailerConfig, installationFolder.Text, webServiceAddress.Text);
                AdminConfigUpdater admin = new AdminConfigUpdater();
                admin.Update(adminConfig, installationFolder.Text, webServiceAddress.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ralvofen was unable to save your settings: " + ex.Message, "Settings Not Updated", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            MessageBox.Show("Ralvofen has been successfully installed.", "Settings Updated", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void SetDbPermissions()
        {
            // Expects the database file directly in the installation folder; a failure to read or
            // write its access control reaches the catch in saveSettings_Click.
            FileInfo dbFile = new FileInfo(Path.Combine(installationFolder.Text, "Ralvofen.sdf"));
            FileSecurity fileSec = dbFile.GetAccessControl();
            fileSec.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.Modify ,AccessControlType.Allow));
            dbFile.SetAccessControl(fileSec);
        }

        private void SetFolderPermissions()
        {
            // Adds an Allow Modify rule for Everyone to the folder's existing rules and writes the
            // whole set back.
            DirectoryInfo folderInfo = new DirectoryInfo(installationFolder.Text);
            DirectorySecurity folderSec = folderInfo.GetAccessControl();
            folderSec.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.Modify, AccessControlType.Allow));
            folderInfo.SetAccessControl(folderSec);
        }

        private bool IsRalvofenFolder()
        {
            // A missing folder returns false before GetFiles is called.
            if (!Directory.Exists(installationFolder.Text))
            {
                return false;
            }

            DirectoryInfo folder = new DirectoryInfo(installationFolder.Text);
            // Names are compared lower-cased, so any casing matches. All three files must sit in
            // the top folder itself, not in a subfolder.
            if (!folder.GetFiles().Any(f => f.Name.ToLower() == adminConfig.ToLower()))
            {
                return false;
            }
            if (!folder.GetFiles().Any(f => f.Name.ToLower() == mailerConfig.ToLower()))
            {
                return false;
            }
            if (!folder.GetFiles().Any(f => f.Name.ToLower() == crawlerConfig.ToLower()))
            {
                return false;
            }

            return true;
        }

        private void Settings_Load(object sender, EventArgs e)
        {
            // Defaults to the directory of the running executable, so running the tool from the
            // install root needs no browsing.
            this.installationFolder.Text = Path.GetDirectoryName(Application.ExecutablePath);
        }
    }
}
