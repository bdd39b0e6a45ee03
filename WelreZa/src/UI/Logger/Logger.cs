/*
 * Appends exception reports to one file per day, log/yyyy-MM-dd.log under the working directory,
 * and creates the folder when it is absent. Each entry holds the timestamp, type, message, source
 * and stack trace, plus the inner exception when present, and ends with a blank line.
 */
using WelreZa.UI.Configuration;
using System;
using WelreZa.Utilities;
using System.IO;

namespace WelreZa.UI.Logger
{
    public static class Logger
    {
        /// <summary>
        /// 写入日志
        /// </summary>
        public static void WriteLog(Exception ex)
        {
            string folder = Path.Combine(Environment.CurrentDirectory, "log");
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            string msg = string.Format("{0}:\n{1}\n", DateTime.Now, ExceptionMessage(ex));
            if (ex.InnerException != null)
                msg += string.Format("InnerException:\n{0}\n", ex.InnerException);
            msg += "\n";
            File.AppendAllText(path, msg);
        }

        private static string ExceptionMessage(Exception ex)
        {
            return string.Format("Exception Type:{0}\nMessage:{1}\nSource:{2}\nStackTrace:{3}",
ex.GetType(), ex.Message, ex.Source, ex.StackTrace);
        }
    }
}
