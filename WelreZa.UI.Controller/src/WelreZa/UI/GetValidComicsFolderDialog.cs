using System;

namespace WelreZa.UI
{
    /// <summary>
    /// The comics-folder picker the script draws: Show hands it the proposed folder and returns
    /// the one chosen. With no picker set, the proposed folder stands.
    /// </summary>
    public static class GetValidComicsFolderDialog
    {
        private static Func<string, string> _show;

        public static void OnShow(Func<string, string> show)
        {
            _show = show;
        }

        public static string Show(string defaultFolder)
        {
            return _show != null ? _show(defaultFolder) : defaultFolder;
        }
    }
}
