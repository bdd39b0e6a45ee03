using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WelreZa.Utilities
{
    /// <summary>
    /// Facts about this machine for the startup log, and the shared folders older versions kept their settings in.
    /// </summary>
    public static class EnvironmentHelper
    {
        public static string DotNetVersion()
        {
            return Environment.Version.ToString();
        }

        public static string FlashVersion2()
        {
            return Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Macromedia\FlashPlayerActiveX", "Version", null));
        }

        public static string IEVersion()
        {
            return Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Internet Explorer", "Version", null));
        }

        public static string OSVersion()
        {
            return Environment.OSVersion.VersionString;
        }

        public static string ScreenResolution()
        {
            return string.Format("{0}x{1}", Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
        }

        public static string ScreenColor()
        {
            return Screen.PrimaryScreen.BitsPerPixel.ToString();
        }

        /// <summary>
        /// The All Users profile folder; where there is none, the common application data folder.
        /// </summary>
        public static string GetAllUsersFolder()
        {
            return Environment.GetEnvironmentVariable("ALLUSERSPROFILE") ?? GetCommonApplicationDataFolder();
        }

        public static string GetCommonApplicationDataFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }
    }
}
