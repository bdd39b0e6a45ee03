using WelreZa.UI.Next;
namespace WelreZa.UI
{
    partial class SiteManagerForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lbTitle = new System.Windows.Forms.Label();
            this.lbUpdateTip = new System.Windows.Forms.Label();
            this.gbSplitor = new System.Windows.Forms.GroupBox();
            this.cbDontShowAgain = new System.Windows.Forms.CheckBox();
            this.cbChooseAll = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.llbCheckUpdate = new System.Windows.Forms.LinkLabel();
            this.listBox = new WelreZa.UI.Next.NCVDownloadListBoxPanel();
            this.llbImportSitePack = new System.Windows.Forms.LinkLabel();
            this.openCdpDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = true;
            this.lbTitle.Font = new System.Drawing.Font("SimSun", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbTitle.ForeColor = System.Drawing.Color.DimGray;
            this.lbTitle.Location = new System.Drawing.Point(12, 9);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(189, 20);
            this.lbTitle.TabIndex = 0;
            this.lbTitle.Text = "选择需要加载的站点";
            // 
            // lbUpdateTip
            // 
            this.lbUpdateTip.AutoSize = true;
            this.lbUpdateTip.BackColor = System.Drawing.Color.Transparent;
            this.lbUpdateTip.ForeColor = System.Drawing.Color.Green;
            this.lbUpdateTip.Location = new System.Drawing.Point(14, 38);
            this.lbUpdateTip.Name = "lbUpdateTip";
            this.lbUpdateTip.Size = new System.Drawing.Size(107, 12);
            this.lbUpdateTip.TabIndex = 1;
            this.lbUpdateTip.Text = "共5个站点包有更新";
            // 
            // gbSplitor
            // 
            this.gbSplitor.Location = new System.Drawing.Point(8, 33);
            this.gbSplitor.Name = "gbSplitor";
            this.gbSplitor.Size = new System.Drawing.Size(350, 2);
            this.gbSplitor.TabIndex = 2;
            this.gbSplitor.TabStop = false;
            this.gbSplitor.Visible = false;
            // 
            // cbDontShowAgain
            // 
            this.cbDontShowAgain.AutoSize = true;
            this.cbDontShowAgain.Location = new System.Drawing.Point(69, 294);
            this.cbDontShowAgain.Name = "cbDontShowAgain";
            this.cbDontShowAgain.Size = new System.Drawing.Size(96, 16);
            this.cbDontShowAgain.TabIndex = 10;
            this.cbDontShowAgain.Text = "启动时不显示";
            this.cbDontShowAgain.UseVisualStyleBackColor = true;
            // 
            // cbChooseAll
            // 
            this.cbChooseAll.AutoSize = true;
            this.cbChooseAll.Location = new System.Drawing.Point(18, 294);
            this.cbChooseAll.Name = "cbChooseAll";
            this.cbChooseAll.Size = new System.Drawing.Size(48, 16);
            this.cbChooseAll.TabIndex = 9;
            this.cbChooseAll.Text = "全选";
            this.cbChooseAll.UseVisualStyleBackColor = true;
            this.cbChooseAll.CheckedChanged += new System.EventHandler(this.cbChooseAll_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(283, 290);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(202, 290);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // llbCheckUpdate
            // 
            this.llbCheckUpdate.AutoSize = true;
            this.llbCheckUpdate.Location = new System.Drawing.Point(216, 38);
            this.llbCheckUpdate.Name = "llbCheckUpdate";
            this.llbCheckUpdate.Size = new System.Drawing.Size(53, 12);
            this.llbCheckUpdate.TabIndex = 13;
            this.llbCheckUpdate.TabStop = true;
            this.llbCheckUpdate.Text = "检查更新";
            this.llbCheckUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llbCheckUpdate_LinkClicked);
            // 
            // listBox
            // 
            this.listBox.HeadHeight = 40;
            this.listBox.ItemCount = 0;
            this.listBox.ItemHeight = 40;
            this.listBox.Location = new System.Drawing.Point(8, 65);
            this.listBox.Name = "listBox";
            this.listBox.Padding = new System.Windows.Forms.Padding(1, 41, 1, 1);
            this.listBox.Size = new System.Drawing.Size(350, 219);
            this.listBox.TabIndex = 15;
            this.listBox.Text = "ncvDownloadListBoxPanel1";
            // 
            // llbImportSitePack
            // 
            this.llbImportSitePack.AutoSize = true;
            this.llbImportSitePack.BackColor = System.Drawing.Color.Transparent;
            this.llbImportSitePack.Location = new System.Drawing.Point(275, 38);
            this.llbImportSitePack.Name = "llbImportSitePack";
            this.llbImportSitePack.Size = new System.Drawing.Size(83, 12);
            this.llbImportSitePack.TabIndex = 14;
            this.llbImportSitePack.TabStop = true;
            this.llbImportSitePack.Text = "导入站点包...";
            this.llbImportSitePack.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llbImportSitePack_LinkClicked);
            // 
            // openCdpDialog
            // 
            this.openCdpDialog.DefaultExt = "cdp";
            this.openCdpDialog.Filter = "漫画下载器站点包|*.cdp";
            this.openCdpDialog.Multiselect = true;
            this.openCdpDialog.Title = "选择要载入的站点包";
            // 
            // SiteManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(367, 317);
            this.Controls.Add(this.listBox);
            this.Controls.Add(this.llbImportSitePack);
            this.Controls.Add(this.llbCheckUpdate);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cbDontShowAgain);
            this.Controls.Add(this.cbChooseAll);
            this.Controls.Add(this.gbSplitor);
            this.Controls.Add(this.lbUpdateTip);
            this.Controls.Add(this.lbTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SiteManagerForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "站点包管理";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbTitle;
        private System.Windows.Forms.Label lbUpdateTip;
        private System.Windows.Forms.GroupBox gbSplitor;
        private System.Windows.Forms.CheckBox cbDontShowAgain;
        private System.Windows.Forms.CheckBox cbChooseAll;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.LinkLabel llbCheckUpdate;
        private System.Windows.Forms.LinkLabel llbImportSitePack;
        private NCVDownloadListBoxPanel listBox;
        private System.Windows.Forms.OpenFileDialog openCdpDialog;

    }
}
