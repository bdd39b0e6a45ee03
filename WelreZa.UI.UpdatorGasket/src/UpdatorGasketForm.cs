/*
 * Shows a small fixed dialog that replaces an updator program's files and then starts it again.
 * The constructor stores the caller's flag, application path and PID, the updator's PID and a map
 * of source files to destinations, then builds and lays out the labels and progress bar. When the
 * form is shown, it ends the updator process and moves each source file over its destination,
 * updating the progress display as it goes. It then relaunches the updator from the path in Tag
 * with an encoded argument and ends its own process. A failure at any step shows an error box and
 * exits the application.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;

namespace WelreZa.UI.UpdatorGasket
{
    public class UpdatorGasketForm: Form
    {
        /// <summary>
        /// installFiles maps each source path (key) to the destination path it replaces (value).
        /// The path used to relaunch the updator is not a parameter; it is read later from Tag.
        /// </summary>
        public UpdatorGasketForm(string callFlag, string appPath,string appPID, string updatorPID, Dictionary<string,string> installFiles)
        {
            this.callFlag = callFlag;
            this.appPath = appPath;
            this.appPID = appPID;
            this.installFiles = installFiles;
            this.updatorPID = updatorPID;
            this.InitializeComponent();
            this.InitializeInstallFrame();
            this.UpdateLayout();

            // Set last so that OnResize skips UpdateLayout until the controls exist. OnResize
            // already fires while InitializeComponent sets ClientSize, and at that point the
            // labels are still null.
            this.isLoaded = true;
        }

        bool isLoaded = false;

        Label lbTitle = null;
        Label lbSubTitle = null;

        Label lbStatus = null;
        Label lbProgrssFile = null;
        Label lbProgressFileDesc = null;
        Label lbProgressNumber = null;
        Label lbProgressPercent = null;
        ProgressBar progressBar = null;
        GroupBox splitLineTop = null;
        GroupBox splitLineBottom = null;

        string appPID;
        string appPath;
        string updatorPID;
        string callFlag;
        Dictionary<string, string> installFiles;

        private void InitializeInstallFrame()
        {
            lbTitle = new Label();
            lbSubTitle = new Label();
            lbStatus = new Label();
            lbProgrssFile = new Label();
            lbProgressFileDesc = new Label();
            lbProgressNumber = new Label();
            lbProgressPercent = new Label();
            progressBar = new ProgressBar();
            splitLineTop = new GroupBox();
            splitLineBottom = new GroupBox();

            this.lbTitle.Font = new System.Drawing.Font("宋体", 15F);
            this.lbTitle.Text = "更新WelreZa Updator.";
            lbTitle.AutoSize = true;
            lbSubTitle.AutoSize = true;
            lbSubTitle.Text = "";
            this.lbStatus.AutoSize = true;
            this.lbStatus.Text = "正在更新Updator";
            this.lbProgrssFile.Font = new System.Drawing.Font("宋体", 12F);
            this.lbProgressNumber.Font = new System.Drawing.Font("宋体", 12F);
            this.lbProgressNumber.ForeColor = Color.Black;
            this.lbProgressPercent.ForeColor = Color.Gray;
            this.lbProgrssFile.ForeColor = Color.Black;
            this.lbProgressFileDesc.ForeColor = Color.Gray;
            this.lbProgrssFile.AutoSize = true;
            this.lbProgressFileDesc.AutoSize = false;
            this.lbProgressNumber.AutoSize = true;
            this.lbProgressPercent.AutoSize = true;
            // The fixed width with AutoSize off gives TruncateStr a 200-pixel limit to shorten the
            // full destination path to.
            lbProgressFileDesc.Width = 200;
            this.progressBar.Minimum = 0;
            progressBar.Maximum = 100;

            this.Controls.AddRange(new Control[]{
                lbTitle,lbSubTitle
                ,lbStatus
                ,splitLineBottom,splitLineTop
                ,this.lbProgrssFile
                ,this.lbProgressFileDesc,
                lbProgressNumber,lbProgressPercent
                ,progressBar
            });
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (this.isLoaded)
            {
                this.UpdateLayout();
            }
        }
        /// <summary>
        /// Stacks the controls downward from the title with a 5-pixel gap and pins the status label
        /// to the bottom edge. Widths follow the client width, so the 385-pixel client area gives
        /// 375-pixel split lines and progress bar.
        /// </summary>
        private void UpdateLayout()
        {
            this.SuspendLayout();
            int sign_width = 75;
            int line_height = 23;
            int sapce = 5;
            
            int clientWidth = this.ClientRectangle.Width;
            int clientHeight = this.ClientRectangle.Height;
            int actWidth = clientWidth - 2 * sapce;

            this.lbTitle.Location = new Point(sapce,sapce);
            this.lbSubTitle.Location = new Point(sapce+2, sapce*2 + this.lbTitle.Height);
            this.lbStatus.Location = new Point(sapce, clientHeight - line_height - sapce);



            Point splitLineTopLocation = new Point(sapce, this.lbSubTitle.Bottom + sapce);

            this.splitLineBottom.Location = new Point(sapce, this.lbStatus.Location.Y - sapce);
            this.splitLineBottom.Width = actWidth;
            this.splitLineBottom.Height = 2;

            this.splitLineTop.Location = splitLineTopLocation;
            this.splitLineTop.Width = this.splitLineBottom.Width;
            this.splitLineTop.Height = this.splitLineBottom.Height;

            this.lbProgrssFile.Location = new Point(5, this.splitLineTop.Bottom + sapce);
            this.lbProgressFileDesc.Location = new Point(5, this.lbProgrssFile.Location.Y + this.lbProgrssFile.Height+sapce);

            // Uses the outer form Width rather than the client width, so the number and percent
            // column sits 90 pixels in from the form's outer edge.
            this.lbProgressNumber.Location = new Point(this.Width - sapce - sign_width-10, this.lbProgrssFile.Location.Y);
            this.lbProgressPercent.Location = new Point(this.Width - sapce - sign_width-10, this.lbProgrssFile.Location.Y+line_height+sapce);
            this.lbProgressPercent.Width = sign_width;
            this.lbProgressNumber.Width = sign_width;

            this.progressBar.Location = new Point(sapce, this.lbProgressFileDesc.Bottom + sapce);
            this.progressBar.Width = actWidth;
            this.progressBar.Height = line_height;
            this.ResumeLayout(true);
        }

        #region 安装
        /// <summary>
        /// Sets the value, steps it down by one and back up. A visual-style Windows bar animates
        /// increases but draws decreases at once, so the dip shows the new value without lag. At
        /// 100 there is no room above, so Maximum is raised to 101 briefly. For example, 40 sets
        /// 40, then 39, then 40. Values above 100 throw from ProgressBar.Value.
        /// </summary>
        private void UpdateProgressBarValue(int percantage)
        {
            progressBar.Value = percantage;
            if (percantage > 0)
            {
                progressBar.Value = percantage - 1;
            }
            if (progressBar.Value > 0)
            {
                progressBar.Value = progressBar.Value + 1;
            }
            if (percantage == 100)
            {
                progressBar.Maximum = 101;
                progressBar.Value = 101;
                progressBar.Maximum = 100;
                progressBar.Value = 100;
            }
        }

        /// <summary>
        /// The install runs on the UI thread after the window becomes visible, so repaints happen
        /// only through the Application.DoEvents calls.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.DoInstallUpdator();
        }

        private void DoInstallUpdator()
        {
            // -1 marks a PID that could not be parsed. Application.Exit does not end this method,
            // so an explicit return is needed.
            int pid = -1;
            try
            {
                pid = Convert.ToInt32(updatorPID);
            }
            catch
            {
                Application.Exit();
            }
            if (pid == -1)
            {
                Application.Exit();
                return;
            }
            Process updatorProcess = null;
            try
            {
                // GetProcessById throws when no process has that id; a null here leads to the else
                // branch and a plain exit.
                updatorProcess = Process.GetProcessById(pid);
            }
            catch
            {
                updatorProcess = null;
            }
            if (updatorProcess != null)
            {
                try
                {
                    String updatorPath = (String)this.Tag; // the updator file its group gave (under Mono MainModule is the runtime)
                    updatorProcess.Kill();
                    // Waiting for exit lets the updator release its files before they are deleted
                    // and overwritten.
                    updatorProcess.WaitForExit();
                    Application.DoEvents();
                    //替换文件
                    int count = installFiles.Count;
                    int index = 0;
                    foreach (var pair in installFiles)
                    {
                        index += 1;
                        if (File.Exists(pair.Value))
                        {
                            // File.Move throws if the destination exists, so any old copy is
                            // deleted first.
                            File.Delete(pair.Value);
                        }
                        File.Move(pair.Key, pair.Value);
                        string fileName = Path.GetFileName(pair.Value);
                        //更新进度
                        this.Invoke(new Action(() =>
                        {
                            // Invoke called from the UI thread runs the lambda immediately, so it
                            // sees the current index. For example, the 2nd of 3 files gives
                            // 2/3*100 = 66.67, which rounds to 67.
                            this.SetInstallProcessStep(index, count, fileName, pair.Value);
                        }));
                    }

                    //如果Updator程序存在也需要关闭
                    var updatorProcesss = Process.GetProcessesByName("Updator.exe");
                    // A process is killed here only when exactly one matches the name.
                    if(updatorProcesss!=null && updatorProcesss.Length==1)
                    {
                        var process = updatorProcesss[0];
                        var h = process.Handle;
                        process.Kill();
                    }

                    //重启程序
                    StringBuilder sb = new StringBuilder();
                    // The argument is appPath|appPID|2|callFlag, turned into bytes with the system
                    // default code page and Base64-encoded. Reading it back means decoding with
                    // that same code page and splitting on '|'.
                    sb.Append(appPath).Append("|").Append(appPID).Append("|").Append(2).Append("|").Append(this.callFlag);
                    string arg = Convert.ToBase64String(Encoding.Default.GetBytes(sb.ToString()));
                    Process restarted = new Process();
                    restarted.StartInfo = new ProcessStartInfo(updatorPath, arg);
                    restarted.Start();

                    //杀死Install程序
                    Process currentProcess = Process.GetCurrentProcess();
                    // The process ends itself right after starting the updator, so nothing after
                    // this point runs.
                    currentProcess.Kill();
                    currentProcess.WaitForExit();
                }
                catch (Exception ex)
                {
                    // Files moved before the error stay at their new paths; this branch only shows
                    // a message, logs the exception and exits.
                    MessageBox.Show("更新失败！");
                    DEBUG.PrintException(ex);
                    Application.Exit();
                }
            }
            else
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// This class-level parameterless delegate is what new Action(...) in the install loop
        /// binds to, instead of System.Action.
        /// </summary>
        public delegate void Action();
        /// <summary>
        /// Called once per moved file from inside the loop, so count is never zero here. The
        /// percent label shows the bar's value read back after UpdateProgressBarValue.
        /// </summary>
        public void SetInstallProcessStep(int index,int count,string fileName,string fullFileName)
        {
            int percantage =Convert.ToInt32(( index * 1.0 / count) * 100.0);
            this.UpdateProgressBarValue(percantage);
            this.lbProgrssFile.Text = string.Format("正在更新{0}", fileName);
            this.lbProgressNumber.Text = string.Format("({0}/{1})", index, count);

            this.lbProgressFileDesc.Text = this.TruncateStr(this.lbProgressFileDesc,fullFileName);
            this.lbProgressPercent.Text = string.Format("已完成:{0}%",this.progressBar.Value);
            Application.DoEvents();
        }

        /// <summary>
        /// Returns title unchanged if it measures narrower than the control. Otherwise it adds
        /// characters one at a time until the text reaches the control width minus the width of
        /// "...", then appends "...". The character that crosses the limit is kept. For example, a
        /// 200-pixel label with "..." measuring 12 leaves 188 pixels for text.
        /// </summary>
        private string TruncateStr(Control ctrol, string title)
        {
            string result = "";
            string sapce = "...";
            Graphics graphics = ctrol.CreateGraphics();
            float width =  graphics.MeasureString(title, ctrol.Font).Width;
            if (width < ctrol.Width)
            {
                return title;
            }
            else{
                float sapceW = graphics.MeasureString(sapce, ctrol.Font).Width;
                float LastW = ctrol.Width - sapceW;
                if (width >= ctrol.Width)
                {
                    for (int i = 0; i < title.Length; i++)
                    {
                        result = result + title[i];
                        if (graphics.MeasureString(result, ctrol.Font).Width >= LastW)
                        {
                            break;
                        }
                    }
                }
                graphics.Dispose();
                return result + sapce;
            }
        }
#endregion

        /// <summary>
        /// On every background paint, draws the banner resource at its natural size, right-aligned
        /// to the client area and 5 pixels from the top.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            var image = global::WelreZa.UI.UpdatorGasket.Properties.Resources.banner;
            e.Graphics.DrawImage(image,this.ClientRectangle.Width-image.Width,5,image.Width,image.Height);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose call and only if one was
            // created.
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
            System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(UpdatorGasketForm));

            this.SuspendLayout();
            // 
            // UpdatorGasketForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.ClientSize = new System.Drawing.Size(385, 207);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdatorGasketForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "版本更新-Updator";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
