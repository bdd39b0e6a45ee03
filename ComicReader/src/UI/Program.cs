/*
 * Starts the reader process. Main decodes four command-line arguments into StartupInfo and takes a
 * named system-wide mutex so that a second instance exits at once. Run then sets up Windows Forms
 * and hands control to HostApplication with a Bolt UI engine. A failure while parsing the
 * arguments or inside Run ends the program without any message.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using IxbeVo.UI.Core.Bolt;
using ComicReader.Core;

namespace ComicReader.UI
{
    static class Program
    {
        const string Guuid = @"Global\4266da1d-d4f7-4798-bc48-0799f6bedac6";

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Exactly four arguments are required: comic index, section id, then Base64-encoded UTF-8
            // name, then Base64-encoded UTF-8 settings path. Any other count exits silently.
            if (args.Length == 4)
            {
                try
                {
                    // Convert.ToInt32 and Convert.FromBase64String throw on malformed input, such
                    // as a non-numeric index or invalid Base64. The catch below turns that into a
                    // silent exit.
                    StartupInfo.ComicIndex = Convert.ToInt32(args[0]);
                    StartupInfo.SectionId = Convert.ToInt32(args[1]);
                    StartupInfo.ComicName = Encoding.UTF8.GetString(Convert.FromBase64String(args[2]));
                    StartupInfo.ConfigPath = Encoding.UTF8.GetString(Convert.FromBase64String(args[3]));
                    // This is set before Run so that the property loader uses the decoded settings
                    // path.
                    ComicReader.Core.Property.PropertyLoader.ComicReaderPropertyPath = StartupInfo.ConfigPath;
                }
                catch
                {
                    return;
                }
            }
            else
            {
                return;
            }

            // The "Global\" prefix makes the mutex name visible across all sessions on the
            // machine.
            using (Mutex mutex = new Mutex(false, Guuid))
            {
                // With a zero timeout, WaitOne returns false at once if another process owns the
                // mutex. The using block holds the mutex until Run returns and it is disposed.
                if (!mutex.WaitOne(0, false))
                {
                    return;
                }

                Run();
            }
        }

        private static void Run()
        {
            try
            {
                // Visual styles and text rendering defaults are set before HostApplication.Run,
                // because Windows Forms requires SetCompatibleTextRenderingDefault to be called
                // before any window is created.
                ApplicationEx.Setup();
                HostApplication.Run(new BoltUIEngine(), StartupInfo.ComicIndex, StartupInfo.SectionId, StartupInfo.ComicName);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from any build compiled without the
        /// DEBUG symbol.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void Pause() { }
    }

    public static class ApplicationEx
    {
        public static void Setup()
        {
            SetupApplication();
        }

        private static void SetupApplication()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private static void DumpException()
        {
            Application.ThreadException += new ThreadExceptionEventHandler((object s, ThreadExceptionEventArgs e) =>
            {
            });
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler((object s, UnhandledExceptionEventArgs e) =>
            {
            });
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private static void DumpFirstException()
        {
        }

        private static ThreadExceptionEventHandler threadExceptionHandler;

        private static UnhandledExceptionEventHandler appDomainUnhandledExceptionHandler;
    }
}
