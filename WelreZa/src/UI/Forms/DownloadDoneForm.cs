/*
 * Shows a small fixed tool window, centred on screen, whose single label reports a finished
 * comic's display name with its done episode and image counts.
 */
using System.Drawing;
using System.Windows.Forms;
using WelreZa.Core.Model;
using WelreZa.Download.Extension;

namespace WelreZa.UI.Forms
{
    /// <summary>
    /// The notice MainForm shows when a comic's download is done (if PromptWhileDownloadDone is set).
    /// </summary>
    public sealed class DownloadDoneForm : Form
    {
        public DownloadDoneForm(Comic comic, int doneEpisodes, int doneImages)
        {
            Text = "下载完成";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(300, 120);
            // The label fills the window and centres its text; the newline gives two lines, so 3
            // episodes and 120 images read "章节：3  图片：120" below the name.
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = string.Format("漫画：{0} 下载完成\n章节：{1}  图片：{2}", comic.GetShowName(), doneEpisodes, doneImages)
            });
        }
    }
}
