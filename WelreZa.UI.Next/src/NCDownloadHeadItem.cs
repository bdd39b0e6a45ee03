/*
 * Paints the download list header's background: a vertical gradient when enabled, and a
 * translucent, near-white rounded panel inset by 5 px when disabled. The column labels are not
 * drawn here; DownloadHeadItemWidget.DrawWidget draws them after its base drawing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WelreZa.UI.Next
{
    public class NCDownloadHeadItem : DownloadHeadItemWidget
    {
        public NCDownloadHeadItem()
            : base()
        {
        }

        protected override void OnPaint(object sender, PaintEventArgs paintEventArgs)
        {
            var g = paintEventArgs.Graphics;
            var clipRect = paintEventArgs.ClipRectangle;

            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.Bicubic;

            // The gradient spans the clip rectangle, so its top is light gray (220, 220, 220) and
            // its bottom white.
            using (var brush = new LinearGradientBrush(clipRect, Color.FromArgb(220, 220, 220), Color.White, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, clipRect);
            }
        }

        protected override void OnPaintDisable(Graphics graphics, PaintEventArgs paintEventArgs)
        {
            var g = paintEventArgs.Graphics;
            // The 5 px inset on each side matches the 5 px margin the header uses when it lays out
            // its columns.
            var drawRect = paintEventArgs.ClipRectangle.Clip(5, 5, 5, 5);

            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.Bicubic;

            // Alpha 200 of 255 leaves the fill partly transparent, so what is already drawn
            // beneath shows through faintly.
            using (var brush = Color.FromArgb(200, 250, 250, 250).ToBrush())
            {
                g.FillPath(brush, drawRect.ToRoundedPath(3));
            }
        }
    }
}
