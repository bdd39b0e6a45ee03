/*
 * Turns starting with Windows on or off for the current user by writing or deleting a value named
 * appName under the Run key, and reports it enabled only while that value matches the given path.
 */
using Microsoft.Win32;

namespace WelreZa.UI
{
    /// <summary>
    /// Start with Windows: a value named after the program under the current user's Run key.
    /// </summary>
    public static class AutoStartHelper
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public static bool IsAutoStartEnabled(string appName, string path)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RunKey))
            {
                // A missing key counts as disabled; Equals is false for a missing or non-string
                // value and compares case-sensitively.
                return key != null && path.Equals(key.GetValue(appName));
            }
        }

        public static void SetAutoStart(string appName, string path)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                key.SetValue(appName, path);
            }
        }

        public static void UnSetAutoStart(string appName)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                // false makes deleting an absent value a no-op, so unsetting twice is harmless.
                key.DeleteValue(appName, false);
            }
        }
    }
}
