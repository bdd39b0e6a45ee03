using System.Drawing;

namespace WelreZa.UI.Properties
{
    /// <summary>
    /// The comic list's search box icons. They are not in the source: blank ones stand in.
    /// </summary>
    public static class Resources
    {
        public static readonly Image clear = new Bitmap(16, 16);
        public static readonly Image search = new Bitmap(16, 16);
    }
}
