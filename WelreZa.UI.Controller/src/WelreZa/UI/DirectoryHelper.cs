using System.Diagnostics;

namespace WelreZa.UI
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Shows the folder in the desktop's file browser.
        /// </summary>
        public static void OpenDirectory(string path)
        {
            Process.Start(path);
        }
    }
}
