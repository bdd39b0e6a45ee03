using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreZa.UI.Next
{
    /// <summary>
    /// An owner-drawn list that holds only a row count: the owner keeps the data and draws each
    /// row by index in DrawItemEvent.
    /// </summary>
    [ToolboxItem(true), ToolboxBitmap(typeof(ListBox))]
    public class NCVListBox : ListBox
    {
        public event Action<object, NCDrawItemEventArgs> DrawItemEvent;

        public NCVListBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        /// <summary>
        /// Shrinking clears the rows first, so the selection is lost.
        /// </summary>
        public int Count
        {
            get { return Items.Count; }
            set
            {
                if (value == Items.Count)
                    return;
                BeginUpdate();
                if (value < Items.Count)
                    Items.Clear();
                var rows = new object[value - Items.Count];
                for (int i = 0; i < rows.Length; i++)
                    rows[i] = string.Empty;
                Items.AddRange(rows);
                EndUpdate();
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            if (DrawItemEvent != null)
                DrawItemEvent(this, new NCDrawItemEventArgs(e.Index, (e.State & DrawItemState.Selected) != 0, e.Graphics, e.Bounds));
        }

        /// <summary>
        /// Draws the row as a plain list box would: the highlight when selected, the text left
        /// aligned and cut with an ellipsis.
        /// </summary>
        public void DefaultDrawItem(NCDrawItemEventArgs e, string text)
        {
            var backColor = e.Selected ? SystemColors.Highlight : BackColor;
            var foreColor = e.Selected ? SystemColors.HighlightText : ForeColor;
            using (var brush = backColor.ToBrush())
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            TextRenderer.DrawText(e.Graphics, text, Font, e.Bounds, foreColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }
    }
}
