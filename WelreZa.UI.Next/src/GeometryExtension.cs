/*
 * Provides Rectangle helpers for the widgets: shrinking by insets, moving, taking corner points,
 * and building GraphicsPath outlines for rounded boxes and two-sided borders. Rectangle is a
 * struct, so each method returns a new value. Right and Bottom are X+Width and Y+Height, so edges
 * and corner points lie one past the last pixel.
 */
using System.Drawing;
using System.Security.Authentication.ExtendedProtection;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace WelreZa.UI.Next
{
    public static class GeometryExtension
    {
        public static Rectangle Clip(this Rectangle r, Padding p)
        {
            return Clip(r, p.Left, p.Top, p.Right, p.Bottom);
        }

        /// <summary>
        /// Moves each side inward by its inset. Example: (0,0,100,40) with 5 on every side gives
        /// (5,5,90,30); insets larger than the size give a negative width or height.
        /// </summary>
        public static Rectangle Clip(this Rectangle r, int left, int top, int right, int bottom)
        {
            return new Rectangle(r.X + left, r.Y + top, r.Width - left - right, r.Height - top - bottom);
        }

        public static Rectangle ToTop(this Rectangle r, int h)
        {
            return new Rectangle(r.X, r.Y, r.Width, h);
        }

        /// <summary>
        /// Traces the outline clockwise from the top-left as four quarter arcs of diameter 2 ×
        /// cornerRadius. It adds a straight side only where there is room between two arcs.
        /// Example: radius 3 gives diameter 6, and a 20×10 rectangle gets a top edge from X+6 to
        /// X+14. Its height 10 is under 12, so it has no vertical edges and the arcs join directly.
        /// The new path is owned by the caller.
        /// </summary>
        public static GraphicsPath ToRoundedPath(this Rectangle rect, int cornerRadius)
        {
            GraphicsPath roundedRect = new GraphicsPath();
            int diameter = cornerRadius * 2;
            int right = rect.Right;
            roundedRect.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
            var x1 = rect.X + diameter;
            var x2 = right - diameter;
            if (x1 < x2)
            {
                roundedRect.AddLine(x1, rect.Y, x2, rect.Y);
            }

            roundedRect.AddArc(rect.Right - diameter, rect.Y, diameter, diameter, 270, 90);
            var y1 = rect.Y + diameter;
            var y2 = rect.Bottom - diameter;
            if(y1<=y2)
            {
                roundedRect.AddLine(right, y1, right, y2);
            }

            roundedRect.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0, 90);
            var bottomLeftX = rect.X + diameter;
            var bottomRightX = right - diameter;
            if (bottomLeftX <= bottomRightX)
            {
                roundedRect.AddLine(bottomRightX, rect.Bottom, bottomLeftX, rect.Bottom);
            }

            roundedRect.AddArc(rect.X, rect.Bottom - diameter, diameter, diameter, 90, 90);
            var leftBottomY = rect.Bottom - diameter;
            var leftTopY = rect.Y + diameter;
            if (leftTopY <= leftBottomY)
            {
                roundedRect.AddLine(rect.X, leftBottomY, rect.X, leftTopY);
            }
            
            roundedRect.CloseFigure();
            return roundedRect;
        }
        
        public static Rectangle Shift(this Rectangle r, int x, int y)
        {
            return new Rectangle(r.X + x, r.Y + y, r.Width, r.Height);
        }

        /// <summary>
        /// Builds an open path from the bottom-left corner up to the top-left and across to the
        /// top-right, covering only the left and top sides.
        /// </summary>
        public static GraphicsPath ToLeftTopPath(this Rectangle r)
        {
            var path = new GraphicsPath();
            path.AddLine(r.Left, r.Bottom, r.X, r.Y);
            path.AddLine(r.X, r.Y, r.Right, r.Top);
            return path;
        }

        /// <summary>
        /// Builds an open path along the bottom from left to right and then up the right side, the
        /// counterpart of ToLeftTopPath.
        /// </summary>
        public static GraphicsPath ToBottomRightPath(this Rectangle r)
        {
            var path = new GraphicsPath();
            path.AddLine(r.Left, r.Bottom, r.Right, r.Bottom);
            path.AddLine(r.Right, r.Bottom, r.Right, r.Top);
            return path;
        }

        public static Point ToLeftBottomPoint(this Rectangle r)
        {
            return new Point(r.X, r.Bottom);
        }

        public static Point ToLeftTopPoint(this Rectangle r)
        {
            return new Point(r.X, r.Y);
        }

        public static Point ToRightBottomPoint(this Rectangle r)
        {
            return new Point(r.Right, r.Bottom);
        }

        public static Point ToRightTopPoint(this Rectangle r)
        {
            return new Point(r.Right, r.Top);
        }
    }
}
