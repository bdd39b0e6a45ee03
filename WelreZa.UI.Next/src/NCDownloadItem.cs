/*
 * Gives download rows their look: a border line along the bottom of each row and, when the row is
 * disabled, a translucent near-white rounded box over it.
 */
using System.Windows.Forms;
using System.Drawing;
using WelreZa.UI.Next;

namespace WelreZa.UI.Next
{
    public class NCDownloadItem : DownloadItemWidget
    {
        public NCDownloadItem()
        {
        }

        protected override void OnPaint(object sender, PaintEventArgs paintEventArgs)
        {
            var graphics = paintEventArgs.Graphics;
            var clipRect = paintEventArgs.ClipRectangle;

            var borderColor = NCTableFactory.ColorTable.ListBoxBorder;
            using (var borderPenBottom = borderColor.ToPen())
            {
                // Drawn at Bottom - 1 because Bottom is one past the last pixel row inside the
                // rectangle.
                graphics.DrawLine(borderPenBottom, new Point(clipRect.X, clipRect.Bottom - 1), new Point(clipRect.Right, clipRect.Bottom - 1));
            }
        }

        protected override void OnPaintDisable(Graphics graphics, PaintEventArgs paintEventArgs)
        {
            var g = paintEventArgs.Graphics;

            var rect = paintEventArgs.ClipRectangle.Clip(5, 5, 5, 5);

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            // With alpha 200 of 255 the row shows faintly through; the box is inset by 5 and
            // rounded with radius 3.
            using (var b = Color.FromArgb(200, 250, 250, 250).ToBrush())
            {
                g.FillPath(b, rect.ToRoundedPath(3));
            }
        }
    }
}
