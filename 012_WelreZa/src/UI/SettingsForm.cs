using System.Windows.Forms;

namespace WelreZa.UI
{
    /// <summary>
    /// The WinForms windows' settings. The site manager has it start an application update, which
    /// the program's own updater does (HostApplication.SafeDownloadUpdate).
    /// </summary>
    public sealed class SettingsForm : Form
    {
        public static void UpdateApplication()
        {
            HostApplication.SafeDownloadUpdate();
        }
    }
}
