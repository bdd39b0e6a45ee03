using System.Drawing;
using System.Windows.Forms;
using WelreZa.UI.Next;

namespace WelreZa.UI.WF
{
    /// <summary>
    /// The example window of the controls: the search box above the download list with a few rows.
    /// A search shows its text in the title; a check of a row reports it up to date.
    /// </summary>
    public class MainForm : Form
    {
        private NCSearchTextBox tbSearch;
        private NCVDownloadListBoxPanel listBox;

        public MainForm()
        {
            this.Text = "WelreZa.UI.Next";
            this.ClientSize = new Size(480, 300);
            this.tbSearch = new NCSearchTextBox() { Location = new Point(8, 8), InitText = "搜索" };
            this.tbSearch.Size = new Size(464, 26);
            this.tbSearch.SearchStart += (sender, text) => this.Text = text;
            this.listBox = new NCVDownloadListBoxPanel() { Location = new Point(8, 42), Size = new Size(464, 250) };
            this.listBox.SetColumnCaptions("名称", "更新时间", "漫画数");
            this.listBox.AddDataRow(true, "Dm5", "2013-05-02", "1024");
            this.listBox.AddDataRow(false, "U17", "2013-04-20", "96");
            this.listBox.AddDataRow(true, "Xxbh", "2013-05-11", "310");
            this.listBox.AddDataRow(false, "CocoComic", "2013-03-07", "2048");
            this.listBox.ItemCheckUpdateEvent += (row, done) => done(new DownloadCheckEventArg());
            this.Controls.Add(this.tbSearch);
            this.Controls.Add(this.listBox);
        }
    }
}
