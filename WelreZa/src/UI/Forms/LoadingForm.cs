using System;
using System.Drawing;
using System.Windows.Forms;
using WelreZa.Configuration;
using WelreZa.UI.Controllers;

namespace WelreZa.UI.Forms
{
    /// <summary>
    /// The splash MainForm shows while the program starts. Init, run off the window's thread, does the
    /// start: 003's SystemData (settings, properties, managers, logger), then the site packs of the
    /// sites folder, the site choice (unless the user asked not to see it at start; on OK it loads the
    /// chosen sites) or else the chosen sites.
    /// </summary>
    public sealed class LoadingForm : Form
    {
        private readonly MainForm _mainForm;

        public LoadingForm(MainForm mainForm)
        {
            _mainForm = mainForm;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(300, 80);
            Controls.Add(new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "漫画下载器正在启动..." });
        }

        public void Init()
        {
            Controller.SystemData.Init();
            SystemData.SiteManager.LoadCdpFiles(Config.SitesFolder);
            if (Config.Instance.SiteListNotToShowAtRun)
                SystemData.SiteManager.LoadSelectedSites();
            else
                _mainForm.Invoke(new Action(() => new SiteManagerForm(true) { AppLoading = true }.ShowDialog(this)));
        }
    }
}
