namespace WelreZa.UI
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.tsslDownloadStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslDownloadingStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslComicStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslEpisodeStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslImageStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.notifyIconMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.OpenFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.officalSiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.downloadingComicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mainFormToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plLeft = new System.Windows.Forms.Panel();
            this.comicListControl1 = new WelreZa.UI.Control.ComicListControl();
            this.plRight = new System.Windows.Forms.Panel();
            this.comicViewControl1 = new WelreZa.UI.Control.ComicViewControl();
            this.plCenter = new System.Windows.Forms.Panel();
            this.episodeListContorl1 = new WelreZa.UI.Control.EpisodeListContorl();
            this.statusStrip.SuspendLayout();
            this.notifyIconMenu.SuspendLayout();
            this.plLeft.SuspendLayout();
            this.plRight.SuspendLayout();
            this.plCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslDownloadStatus,
            this.tsslDownloadingStatus,
            this.tsslComicStatus,
            this.tsslEpisodeStatus,
            this.tsslImageStatus});
            this.statusStrip.Location = new System.Drawing.Point(0, 280);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(694, 22);
            this.statusStrip.SizingGrip = false;
            this.statusStrip.TabIndex = 0;
            this.statusStrip.Text = "statusStrip1";
            // 
            // tsslDownloadStatus
            // 
            this.tsslDownloadStatus.AutoSize = false;
            this.tsslDownloadStatus.Name = "tsslDownloadStatus";
            this.tsslDownloadStatus.Size = new System.Drawing.Size(300, 17);
            this.tsslDownloadStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tsslDownloadingStatus
            // 
            this.tsslDownloadingStatus.AutoSize = false;
            this.tsslDownloadingStatus.Name = "tsslDownloadingStatus";
            this.tsslDownloadingStatus.Size = new System.Drawing.Size(110, 17);
            this.tsslDownloadingStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tsslComicStatus
            // 
            this.tsslComicStatus.Name = "tsslComicStatus";
            this.tsslComicStatus.Size = new System.Drawing.Size(55, 17);
            this.tsslComicStatus.Text = "漫画 0/0";
            this.tsslComicStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tsslEpisodeStatus
            // 
            this.tsslEpisodeStatus.Margin = new System.Windows.Forms.Padding(5, 3, 0, 2);
            this.tsslEpisodeStatus.Name = "tsslEpisodeStatus";
            this.tsslEpisodeStatus.Size = new System.Drawing.Size(55, 17);
            this.tsslEpisodeStatus.Text = "章节 0/0";
            this.tsslEpisodeStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tsslImageStatus
            // 
            this.tsslImageStatus.Margin = new System.Windows.Forms.Padding(5, 3, 0, 2);
            this.tsslImageStatus.Name = "tsslImageStatus";
            this.tsslImageStatus.Size = new System.Drawing.Size(55, 17);
            this.tsslImageStatus.Text = "图片 0/0";
            this.tsslImageStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.notifyIconMenu;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "漫画下载器";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseClick);
            // 
            // notifyIconMenu
            // 
            this.notifyIconMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenFolderToolStripMenuItem,
            this.officalSiteToolStripMenuItem,
            this.toolStripSeparator2,
            this.downloadingComicToolStripMenuItem,
            this.toolStripSeparator1,
            this.mainFormToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.notifyIconMenu.Name = "notifyIconMenu";
            this.notifyIconMenu.Size = new System.Drawing.Size(149, 148);
            // 
            // OpenFolderToolStripMenuItem
            // 
            this.OpenFolderToolStripMenuItem.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OpenFolderToolStripMenuItem.Name = "OpenFolderToolStripMenuItem";
            this.OpenFolderToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.OpenFolderToolStripMenuItem.Text = "打开漫画目录";
            this.OpenFolderToolStripMenuItem.Click += new System.EventHandler(this.OpenFolderToolStripMenuItem_Click);
            // 
            // officalSiteToolStripMenuItem
            // 
            this.officalSiteToolStripMenuItem.Name = "officalSiteToolStripMenuItem";
            this.officalSiteToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.officalSiteToolStripMenuItem.Text = "打开官方网站";
            this.officalSiteToolStripMenuItem.Click += new System.EventHandler(this.officalSiteToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(145, 6);
            // 
            // downloadingComicToolStripMenuItem
            // 
            this.downloadingComicToolStripMenuItem.Enabled = false;
            this.downloadingComicToolStripMenuItem.Name = "downloadingComicToolStripMenuItem";
            this.downloadingComicToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.downloadingComicToolStripMenuItem.Text = "下载中的漫画";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(145, 6);
            // 
            // mainFormToolStripMenuItem
            // 
            this.mainFormToolStripMenuItem.Name = "mainFormToolStripMenuItem";
            this.mainFormToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.mainFormToolStripMenuItem.Text = "显示主界面";
            this.mainFormToolStripMenuItem.Click += new System.EventHandler(this.mainFormToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.settingsToolStripMenuItem.Text = "设置";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.exitToolStripMenuItem.Text = "退出";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // plLeft
            // 
            this.plLeft.Controls.Add(this.comicListControl1);
            this.plLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.plLeft.Location = new System.Drawing.Point(0, 0);
            this.plLeft.Name = "plLeft";
            this.plLeft.Size = new System.Drawing.Size(206, 280);
            this.plLeft.TabIndex = 1;
            // 
            // comicListControl1
            // 
            this.comicListControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comicListControl1.Location = new System.Drawing.Point(0, 0);
            this.comicListControl1.Name = "comicListControl1";
            this.comicListControl1.Size = new System.Drawing.Size(206, 280);
            this.comicListControl1.TabIndex = 0;
            // 
            // plRight
            // 
            this.plRight.Controls.Add(this.comicViewControl1);
            this.plRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.plRight.Location = new System.Drawing.Point(412, 0);
            this.plRight.Name = "plRight";
            this.plRight.Size = new System.Drawing.Size(282, 280);
            this.plRight.TabIndex = 2;
            // 
            // comicViewControl1
            // 
            this.comicViewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comicViewControl1.Location = new System.Drawing.Point(0, 0);
            this.comicViewControl1.Name = "comicViewControl1";
            this.comicViewControl1.Size = new System.Drawing.Size(282, 280);
            this.comicViewControl1.TabIndex = 0;
            // 
            // plCenter
            // 
            this.plCenter.Controls.Add(this.episodeListContorl1);
            this.plCenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plCenter.Location = new System.Drawing.Point(206, 0);
            this.plCenter.Name = "plCenter";
            this.plCenter.Size = new System.Drawing.Size(206, 280);
            this.plCenter.TabIndex = 3;
            // 
            // episodeListContorl1
            // 
            this.episodeListContorl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.episodeListContorl1.Location = new System.Drawing.Point(0, 0);
            this.episodeListContorl1.Name = "episodeListContorl1";
            this.episodeListContorl1.Size = new System.Drawing.Size(206, 280);
            this.episodeListContorl1.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(694, 302);
            this.Controls.Add(this.plCenter);
            this.Controls.Add(this.plRight);
            this.Controls.Add(this.plLeft);
            this.Controls.Add(this.statusStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "漫画下载器";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.notifyIconMenu.ResumeLayout(false);
            this.plLeft.ResumeLayout(false);
            this.plRight.ResumeLayout(false);
            this.plCenter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip notifyIconMenu;
        private System.Windows.Forms.Panel plLeft;
        private System.Windows.Forms.Panel plRight;
        private System.Windows.Forms.Panel plCenter;
        private System.Windows.Forms.ToolStripMenuItem OpenFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem officalSiteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadingComicToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private WelreZa.UI.Control.ComicListControl comicListControl1;
        private WelreZa.UI.Control.EpisodeListContorl episodeListContorl1;
        private WelreZa.UI.Control.ComicViewControl comicViewControl1;
        private System.Windows.Forms.ToolStripMenuItem mainFormToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripStatusLabel tsslComicStatus;
        private System.Windows.Forms.ToolStripStatusLabel tsslEpisodeStatus;
        private System.Windows.Forms.ToolStripStatusLabel tsslImageStatus;
        private System.Windows.Forms.ToolStripStatusLabel tsslDownloadStatus;
        private System.Windows.Forms.ToolStripStatusLabel tsslDownloadingStatus;
    }
}
