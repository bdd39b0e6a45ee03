/*
 * Appends a timestamp, a message and an exception to a log file named for the local date, under
 * the application's base directory.
 */
using System;
using System.IO;

namespace WelreZa.Core.Log
{
    public static class Logger
    {
        /// <summary>
        /// 追加到 log\yyyy-MM-dd.log
        /// </summary>
        public static void LogException(string message, Exception e)
        {
            // Only an IOException is swallowed, so a failed write doesn't reach the caller; any
            // other exception still propagates.
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
                Directory.CreateDirectory(folder);
                // The exception is written through its ToString, which includes its type, message
                // and stack trace.
                File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                    string.Format("{0} {1}\n{2}\n\n", DateTime.Now, message, e));
            }
            catch (IOException)
            {
            }
        }
    }
}
