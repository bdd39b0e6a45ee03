/*
 * Adds points component by component, so (1,2) plus (3,4) gives (4,6).
 */
using System.Drawing;

namespace WelreZa.Utilities
{
    public static class PointHelper
    {
        public static Point Add(Point a, Point b)
        {
            return new Point(a.X + b.X, a.Y + b.Y);
        }
    }
}
