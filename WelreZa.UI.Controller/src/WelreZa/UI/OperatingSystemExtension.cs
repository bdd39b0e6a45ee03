using System.Diagnostics;

namespace WelreZa.UI
{
    public static class OperatingSystemExtension
    {
        /// <summary>
        /// Asks Windows to shut the machine down now.
        /// </summary>
        public static void ShutDown()
        {
            Process.Start(new ProcessStartInfo("shutdown", "-s -t 0") { CreateNoWindow = true, UseShellExecute = false });
        }
    }
}
