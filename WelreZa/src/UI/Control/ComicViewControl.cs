/*
 * Shows one comic at a time. SetComic stores it and fills the labels, cover and download counters,
 * and each button raises its event with the stored comic, doing nothing while none is set. The
 * cover and counters arrive through callbacks. ShowLoading and HideLoading count overlapping
 * loads, so the loading label stays up until the last one ends.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using WelreZa.Download.Extension;
using WelreZa.UI.Component;
using WelreZa.UI.Components;
using WelreZa.UI.Controllers;

namespace WelreZa.UI.Control
{
    /// <summary>
    /// MainForm's right pane: the selected comic (cover, name and site with their pages, author, status,
    /// introduction, download progress), its commands (favourite, start, stop, delete the downloaded
    /// files) and the soft window, a web page under them. The commands raise events; MainForm does them.
    /// </summary>
    public sealed class ComicViewControl : UserControl
    {
        private readonly PictureBox pbCover = new PictureBox { Bounds = new Rectangle(3, 3, 90, 120), SizeMode = PictureBoxSizeMode.Zoom };
        private readonly InfoLinkLabel lblName = new InfoLinkLabel("名称：") { Bounds = new Rectangle(98, 3, 180, 18) };
        private readonly InfoLinkLabel lblSite = new InfoLinkLabel("来源：") { Bounds = new Rectangle(98, 23, 180, 18) };
        private readonly Label lblInfo = new Label { Bounds = new Rectangle(98, 43, 180, 18) };
        private readonly InfoDownStatus lblDownStatus = new InfoDownStatus("章节：", " 图片：") { Bounds = new Rectangle(98, 63, 180, 18) };
        private readonly Label lblLoading = new Label { Bounds = new Rectangle(98, 83, 180, 18), Text = "载入中...", Visible = false };
        private readonly TextBox tbIntroduction = new TextBox { Bounds = new Rectangle(3, 128, 275, 60), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly Button btnFavourite = new Button { Bounds = new Rectangle(3, 193, 66, 23), Text = "收藏" };
        private readonly Button btnStart = new Button { Bounds = new Rectangle(72, 193, 66, 23), Text = "开始下载" };
        private readonly Button btnStop = new Button { Bounds = new Rectangle(141, 193, 66, 23), Text = "停止下载" };
        private readonly Button btnDelete = new Button { Bounds = new Rectangle(210, 193, 66, 23), Text = "删除文件" };
        private readonly Panel plSoftWindow = new Panel { Bounds = new Rectangle(3, 221, 275, 60) };
        /// <summary>
        /// Loads still running; the loading label shows while this is above zero.
        /// </summary>
        private int _loadingCount;

        public event Action<Comic> FavouriteClickedEvent;
        public event Action<Comic> StartClickedEvent;
        public event Action<Comic> StopClickedEvent;
        public event Action<Comic> DeleteClickEvent;

        public Comic Comic { get; private set; }

        public ComicViewControl()
        {
            Size = new Size(281, 284);
            Controls.AddRange(new System.Windows.Forms.Control[] { pbCover, lblName, lblSite, lblInfo, lblDownStatus, lblLoading, tbIntroduction, btnFavourite, btnStart, btnStop, btnDelete, plSoftWindow });
            // Bind runs after the handlers, so the button text follows the favourite state they
            // leave.
            btnFavourite.Click += (s, e) => { Raise(FavouriteClickedEvent); Bind(); };
            btnStart.Click += (s, e) => Raise(StartClickedEvent);
            btnStop.Click += (s, e) => Raise(StopClickedEvent);
            btnDelete.Click += (s, e) =>
            {
                // Nothing happens without a comic or unless the user answers Yes.
                if (Comic == null || MessageBox.Show("确定删除已下载的文件？", "删除提示", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
                // The folder and everything in it are removed before the event is raised, and only
                // when it exists.
                if (Comic.DirectoryExists()) Directory.Delete(Comic.GetPath(), true);
                Raise(DeleteClickEvent);
            };
        }

        private void Raise(Action<Comic> handler)
        {
            // Skips both a missing comic and an event with no handlers.
            if (Comic != null && handler != null) handler(Comic);
        }

        public void SetComic(Comic comic)
        {
            Comic = comic;
            // With a null comic both binds return at once, and the previous comic's texts stay on
            // screen.
            Bind();
            BindDownloadStatus();
        }

        public void Bind()
        {
            if (Comic == null) return;
            lblName.Content = Comic.GetShowName();
            lblName.Link = Comic.PageUrl;
            lblSite.Content = Comic.Site == null ? null : Comic.Site.Name;
            lblSite.Link = Comic.Site == null ? null : Comic.Site.PageUrl;
            lblInfo.Text = string.Format("作者：{0}  {1}", Comic.Author, Comic.Status == ComicStatus.Completed ? "完结" : "连载");
            tbIntroduction.Text = Comic.Introduction;
            btnFavourite.Text = Comic.GetLocalFavorite() == ComicFavoriteStatus.Favorite ? "取消收藏" : "收藏";
            // The callback names the comic it was asked for, which may have been replaced by then.
            Comic.GetCoverPath((c, path) => UIUpdator.Run("comicviewcontrol.cover", this, () =>
            {
                // Only the comic still shown gets this cover, so a late answer for an earlier one
                // is dropped.
                if (ReferenceEquals(c, Comic)) pbCover.ImageLocation = path;
            }));
        }

        public void BindDownloadStatus()
        {
            if (Comic == null) return;
            // The first callback gets episode counts and the second image counts, each shown as
            // done/total, e.g. 3/10.
            SystemData.DownloadClient.QueryComicCounter(Comic,
                (done, total) => lblDownStatus.EpisodeValue = string.Format("{0}/{1}", done, total),
                (done, total) => lblDownStatus.ImageValue = string.Format("{0}/{1}", done, total));
        }

        public void InitSoftWindow()
        {
            var browser = new Components.WebBrowser(plSoftWindow.Controls) { Dock = DockStyle.Fill };
            browser.Navigate(Config.SoftWindowUrl);
        }

        public void ShowLoading()
        {
            _loadingCount++;
            lblLoading.Visible = true;
        }

        public void HideLoading()
        {
            // Two shows and one hide keep the label up; extra hides stop at zero.
            _loadingCount = Math.Max(0, _loadingCount - 1);
            lblLoading.Visible = _loadingCount > 0;
        }

        public void SetDefaultCover()
        {
            // Clears both the path and any image already loaded.
            pbCover.ImageLocation = null;
            pbCover.Image = null;
        }

        public void DisableCommands()
        {
            SetCommandsEnabled(false);
        }

        public void EnableCommands()
        {
            SetCommandsEnabled(true);
        }

        private void SetCommandsEnabled(bool enabled)
        {
            // The four command buttons are switched together.
            btnFavourite.Enabled = btnStart.Enabled = btnStop.Enabled = btnDelete.Enabled = enabled;
        }

        /// <summary>
        /// The program's settings window (HostApplication.ShowSetting), when one is set.
        /// </summary>
        public void ShowSettings()
        {
            // Without a ShowSetting set, nothing opens.
            if (HostApplication.ShowSetting != null) HostApplication.ShowSetting();
        }
    }
}
