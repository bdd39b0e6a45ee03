using System.Drawing;

namespace WelreZa.Controller.Properties
{
    /// <summary>
    /// The tray icons (the program's own icon files are not shipped: the system's stand in).
    /// </summary>
    internal static class Resources
    {
        internal static Icon logo
        {
            get { return SystemIcons.Application; }
        }

        internal static Icon update_normal
        {
            get { return SystemIcons.Information; }
        }
    }
}
