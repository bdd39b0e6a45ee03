using System.Drawing;

namespace WelreZa.UI.UpdatorGasket.Properties
{
    /// <summary>
    /// The banner image is not in the sources: a blank placeholder stands in.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap banner { get; } = new Bitmap(1, 1);
    }
}
