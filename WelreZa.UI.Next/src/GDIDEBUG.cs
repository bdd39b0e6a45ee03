/*
 * Declares DebugRect, a Graphics extension method with an empty body.
 */
using System.Drawing;

namespace WelreZa.UI.Next
{
    public static class GDIDEBUG
    {
        public static void DebugRect(this Graphics g, Rectangle r)
        {
        }
    }
}
