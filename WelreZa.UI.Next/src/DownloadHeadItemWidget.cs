using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelreZa.UI.Next
{
    /// <summary>
    /// Header of the download list. Its columns line up with DownloadItemWidget's layout: column 0
    /// is the check box, 1 to ColumnCount the text columns, then the status and the operate column.
    /// A click on a column raises ColumnClicked with that index.
    /// </summary>
    public abstract class DownloadHeadItemWidget : CanvasWidget
    {
        private readonly List<NCLabel> columns = new List<NCLabel>();
        private bool clipRightSpace;

        public event ColumnClickEventHandler ColumnClicked;

        protected DownloadHeadItemWidget()
        {
            columns.Add(CreateLabel("选择", "选择"));
            columns.Add(CreateLabel("状态", "状态"));
            columns.Add(CreateLabel("操作", "操作"));
        }

        private static NCLabel CreateLabel(string name, string text)
        {
            return new NCLabel() { Name = name, Text = text, ForeColor = NCTableFactory.ColorTable.ListBoxText };
        }

        public int ColumnCount { get { return columns.Count - 3; } }

        /// <summary>
        /// The header listens to the clicks of the control it is drawn on.
        /// </summary>
        public new Control Control
        {
            get { return base.Control; }
            set
            {
                if (value == base.Control)
                    return;
                if (base.Control != null)
                    base.Control.MouseClick -= control_MouseClick;
                base.Control = value;
                if (value != null)
                    value.MouseClick += control_MouseClick;
            }
        }

        public void AddTextLabel(string name, string text)
        {
            // Text columns go before the status and operate columns.
            columns.Insert(columns.Count - 2, CreateLabel(name, text));
            Invalidate();
        }

        public string GetColumnNameAt(int index)
        {
            return columns[index + 1].Name;
        }

        /// <summary>
        /// Gives up the width of the list's scroll bar on the right while it shows.
        /// </summary>
        public void ClipRightSpace(bool clip)
        {
            clipRightSpace = clip;
            Invalidate();
        }

        public new void DrawWidget(object sender, PaintEventArgs e)
        {
            UpdateLayout();
            base.DrawWidget(sender, e);
            if (!Visable)
                return;
            foreach (var label in columns)
            {
                label.Control = Control;
                label.DrawWidget(sender, new PaintEventArgs(e.Graphics, label.Envolop));
            }
        }

        /// <summary>
        /// The same margins and widths as the rows: a 5 px margin, a square check column, 60 px for
        /// the status and for the operate column with 5 px between, the rest shared by the text columns.
        /// </summary>
        private void UpdateLayout()
        {
            var noMargin = Envolop.Clip(5, 5, clipRightSpace ? 5 + NCTableFactory.SizeTable.AutoScrollWidth : 5, 5);
            var check = new Rectangle(noMargin.X, noMargin.Y, noMargin.Height, noMargin.Height);
            var operate = new Rectangle(noMargin.Right - 60, noMargin.Y, 60, noMargin.Height);
            var status = new Rectangle(operate.X - 5 - 60, noMargin.Y, 60, noMargin.Height);
            columns[0].Envolop = check;
            columns[columns.Count - 2].Envolop = status;
            columns[columns.Count - 1].Envolop = operate;
            if (ColumnCount > 0)
            {
                var interval = (status.X - check.Right) / ColumnCount;
                for (int i = 0; i < ColumnCount; i++)
                {
                    columns[i + 1].Envolop = new Rectangle(check.Right + i * interval, noMargin.Y, interval, noMargin.Height);
                }
            }
        }

        private void control_MouseClick(object sender, MouseEventArgs e)
        {
            if (!Visable || !Enable || ColumnClicked == null)
                return;
            for (int i = 0; i < columns.Count; i++)
            {
                if (columns[i].Envolop.Contains(e.Location))
                {
                    ColumnClicked(this, new ColumnClickEventArgs(i));
                    return;
                }
            }
        }
    }
}
