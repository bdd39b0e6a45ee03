/*
 * Sets up Windows Forms visual styles and GDI text rendering, which must happen before any window
 * is created.
 */
using System;
using System.Windows.Forms;
using System.Linq;

namespace WelreZa.UI
{
    public static class ApplicationEx
    {
        public static void Setup()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }


        /// <summary>
        /// True if the exception message contains any of the given strings, and false when none are
        /// given.
        /// </summary>
        private static bool Case(Exception e, params string[] args) => args.Any(arg => e.Message.Contains(arg));


    }
}
