/*
 * One window serves every frame of the update. Each SwitchToNextFrame returns the same form and
 * only changes the text and action of its single button: download, then cancel, then none, and
 * SetQuiting turns it into a close button. Showing the form raises InitEvent and then
 * CheckUpdateEvent, and their handlers drive the frames from there. Every setter goes through Do,
 * so workers may call them while the controls change only on the UI thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreZa.UI.Updator
{
    /// <summary>
    /// The plainest window for UpdatePresentation: one form serves every frame, and its one button
    /// raises the request of the frame shown. Setters may be called from worker threads.
    /// </summary>
    public class UpdateForm : Form, IUpdateView<UpdateForm>
    {
        Label lbTitle = new Label { Dock = DockStyle.Top, Height = 30, Font = new Font(FontFamily.GenericSansSerif, 15F) };
        Label lbSubTitle = new Label { Dock = DockStyle.Top };
        TextBox tbDescription = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true };
        ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom };
        Label lbStatus = new Label { Dock = DockStyle.Bottom };
        Button button = new Button { Dock = DockStyle.Bottom, Visible = false };
        /// <summary>
        /// The current frame's button action; the click handler calls whatever was set last.
        /// </summary>
        MethodInvoker buttonClick;

        public event System.Action<UpdateForm> InitEvent, CheckUpdateEvent, DownloadImmediatelyEvent, CancelDownloadEvent, InstallImmediatelyEvent;

        public UpdateForm()
        {
            this.Text = "版本更新";
            this.ClientSize = new Size(385, 207);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            // Docking is laid out from the last control to the first, so lbTitle docks above
            // lbSubTitle, and the Fill text box, added first, takes only the space the bars leave.
            this.Controls.AddRange(new Control[] { tbDescription, progressBar, lbStatus, button, lbSubTitle, lbTitle });
            this.button.Click += (s, e) => this.buttonClick();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Raised once the form is shown, so the window handle exists for Invoke calls from the
            // handlers; init comes before the check.
            this.Raise(InitEvent);
            this.Raise(CheckUpdateEvent);
        }

        private void Raise(System.Action<UpdateForm> handler)
        {
            if (handler != null)
                handler(this);
        }

        private void Do(MethodInvoker action)
        {
            // Invoke blocks the calling worker until the UI thread has run the action.
            if (this.InvokeRequired)
                this.Invoke(action);
            else
                action();
        }

        private void SetButton(string text, MethodInvoker click)
        {
            this.Do(() =>
            {
                this.button.Text = text;
                // A null text hides the button, so a null action is never clicked.
                this.button.Visible = text != null;
                this.buttonClick = click;
            });
        }

        ICheckDoneFrame<UpdateForm> ICheckingFrame<UpdateForm>.SwitchToNextFrame()
        {
            this.SetButton("立即下载", () => this.Raise(DownloadImmediatelyEvent));
            return this;
        }

        IDownloadingFrame<UpdateForm> ICheckDoneFrame<UpdateForm>.SwitchToNextFrame()
        {
            this.SetButton("取消", () => this.Raise(CancelDownloadEvent));
            return this;
        }

        /// <summary>
        /// Called once the download is done: the install starts by itself on the UI thread.
        /// </summary>
        IInstallingFrame<UpdateForm> IDownloadingFrame<UpdateForm>.SwitchToNextFrame()
        {
            this.SetButton(null, null);
            // Queued rather than run, so this method returns the frame before the install handlers
            // start.
            this.BeginInvoke(new MethodInvoker(() => this.Raise(InstallImmediatelyEvent)));
            return this;
        }

        public void SetTitle(string title) { this.Do(() => this.lbTitle.Text = title); }

        public void SetSubTitle(string subtitle) { this.Do(() => this.lbSubTitle.Text = subtitle); }

        public void SetDescription(string description) { this.Do(() => this.tbDescription.Text = description); }

        public void SetStatusInfo(string status) { this.Do(() => this.lbStatus.Text = status); }

        public void SetQuiting() { this.SetButton("退出", this.Close); }

        public void SafeUpdate(WelreZa.Updator.Action action) { this.Do(() => action()); }

        public void Quit() { this.Do(this.Close); }

        public void SetDownloadProcessStep(int index, int count, string fileName, string fullFileName)
        {
            this.Do(() =>
            {
                // Whole percent, truncated: file 3 of 8 gives 300 / 8 = 37.
                this.progressBar.Value = index * 100 / count;
                this.tbDescription.Text = string.Format("({0}/{1}) {2}", index, count, fullFileName);
            });
        }

        public void SetInstallProcessStep(int index, int count, string fileName, string fullFileName)
        {
            // Install steps reuse the download bar and text.
            this.SetDownloadProcessStep(index, count, fileName, fullFileName);
        }
    }
}
