namespace WelreZa.UI
{
    /// <summary>
    /// The WinForms windows' settings. The site manager has it start an application update, which
    /// the program's own updater does (HostApplication.SafeDownloadUpdate).
    /// </summary>
    public static class SettingsForm
    {
        public static void UpdateApplication()
        {
            HostApplication.SafeDownloadUpdate();
        }
    }
}
