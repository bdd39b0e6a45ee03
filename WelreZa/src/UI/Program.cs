using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using WelreZa.UI.Controller;
using WelreZa.UI.New;

namespace WelreZa.UI
{	
    /// <summary>
    /// 应用程序的主入口点类
    /// </summary>
    static class Program
    {

        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The Global prefix shares this mutex across all user sessions, so a launch in any
            // session sees it held.
            using (Mutex mutex = new Mutex(false, "Global\\" + "5c7b67db-ca73-4d74-9ded-66c354e2b1cf"))
            {
                //如果返回为false表示存在
                if (!mutex.WaitOne(0, false) || !LockInstance())
                {
                    HostApplication.ShowExistInstance();
                    return;
                }
                // Any exception from setup, update or the running interface is swallowed, so the
                // process exits quietly.
                try
                {
                    ApplicationEx.Setup();
                    HostApplication.SafeInstanllUpdate();
                    HostApplication.Run(new BoltUIEngine());
                }
                catch (Exception)
                {
                }
            }

        }

        private static FileStream _instanceLock;

        /// <summary>
        /// Mono's named mutexes are seen by their own process only: a lock on a file, held while the
        /// program runs, is seen by every process.
        /// </summary>
        private static bool LockInstance()
        {
            try
            {
                _instanceLock = new FileStream(Path.Combine(Path.GetTempPath(), "5c7b67db-ca73-4d74-9ded-66c354e2b1cf"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                _instanceLock.Lock(0, 1);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
