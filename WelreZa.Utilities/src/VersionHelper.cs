using System;
using System.Reflection;

namespace WelreZa.Utilities
{
    public static class VersionHelper
    {
        /// <summary>
        /// Version of the running program (its entry assembly).
        /// </summary>
        public static Version Version
        {
            get { return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version; }
        }
    }
}
