using System.Drawing;

namespace WelreZa.UI.Next
{
    /// <summary>
    /// The caller disposes what it gets.
    /// </summary>
    public static class ColorExtension
    {
        public static Brush ToBrush(this Color color)
        {
            return new SolidBrush(color);
        }

        public static Pen ToPen(this Color color)
        {
            return new Pen(color);
        }
    }
}
