using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace IxbeVo.Communication
{
    /// <summary>
    /// A program of the product started by this one; a background service runs without a window.
    /// </summary>
    public abstract class SubProcessBase
    {
        private Process _process;

        /// <summary>
        /// The mutex the program holds while it runs.
        /// </summary>
        protected abstract string GUUID { get; }
        protected abstract string Name { get; }
        protected abstract string FileName { get; }
        protected abstract bool IsBackgroundService { get; }

        /// <summary>
        /// Started here and not exited, or running from elsewhere (its mutex exists).
        /// </summary>
        public bool IsStarted
        {
            get
            {
                Mutex mutex;
                if (Mutex.TryOpenExisting(GUUID, out mutex))
                {
                    mutex.Dispose();
                    return true;
                }
                var process = _process;
                return process != null && !process.HasExited;
            }
        }

        /// <summary>
        /// Starts the program with the arguments unless it runs already, then calls started; exited
        /// is called when a program started here exits. Nothing happens when the program is not installed.
        /// </summary>
        public void Start(string arguments, Action started, Action exited = null)
        {
            if (!IsStarted)
            {
                if (!File.Exists(FileName)) return;
                var process = new Process { EnableRaisingEvents = true, StartInfo = { FileName = FileName, Arguments = arguments, CreateNoWindow = IsBackgroundService } };
                if (exited != null) process.Exited += (s, e) => exited();
                process.Start();
                _process = process;
            }
            if (started != null) started();
        }

        /// <summary>
        /// Ends the program started here, if it still runs.
        /// </summary>
        public void Close()
        {
            var process = _process;
            _process = null;
            try
            {
                if (process != null && !process.HasExited) process.Kill();
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
