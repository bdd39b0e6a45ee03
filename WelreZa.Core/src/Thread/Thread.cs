/*
 * Each Run replaces _thread with a new system thread. IsRunning, ID and Stop therefore refer only
 * to the latest run; an earlier run keeps going untouched.
 */
using System;

namespace WelreZa.Core.Thread
{
    /// <summary>
    /// 后台线程, 每次 Run 都在新的系统线程上执行 body; body 抛出的异常交给 OnError
    /// </summary>
    public sealed class Thread
    {
        /// <summary>
        /// May be null; Run then starts a thread that does nothing.
        /// </summary>
        private readonly Action<Thread> _body;
        private System.Threading.Thread _thread;

        public event Delegates.Action<Thread, Exception> OnError;

        public Thread(Action<Thread> body)
        {
            _body = body;
        }

        public static Thread RunImmediately(Action<Thread> body)
        {
            Thread thread = new Thread(body);
            thread.Run();
            return thread;
        }

        public bool IsRunning
        {
            // False before the first Run and after the body returns or throws.
            get { return _thread != null && _thread.IsAlive; }
        }

        /// <summary>
        /// ManagedThreadId; throws before the first Run
        /// </summary>
        public int ID
        {
            get { return _thread.ManagedThreadId; }
        }

        public void Run()
        {
            _thread = new System.Threading.Thread(() =>
            {
                try
                {
                    if (_body != null) _body(this);
                }
                catch (Exception e)
                {
                    // With no handler attached, the exception is dropped. Being caught, it does
                    // not end the process. An abort from Stop also reaches this handler.
                    if (OnError != null) OnError(this, e);
                }
            }) { IsBackground = true };
            // A background thread does not keep the process alive at exit.
            _thread.Start();
        }

        public void Stop()
        {
            System.Threading.Thread thread = _thread;
            // Works on a local copy so that a concurrent Run can't change the target between the
            // checks. It never aborts the thread that calls Stop.
            if (thread != null && thread.IsAlive && thread != System.Threading.Thread.CurrentThread) thread.Abort();
        }
    }
}
