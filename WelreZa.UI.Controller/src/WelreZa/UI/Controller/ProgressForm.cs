/*
 * Three relays through which the controllers drive progress windows that the views draw, each
 * event keyed by a comic number. Only PackageForm keeps state: a cancel flag that CheckCancel sets
 * from the view and that the zip save reads on a pool thread. Show resets that flag, so each
 * package starts uncancelled. Each form's Show, Progress and Close only raise their events.
 */
using System;
using WelreZa.Utilities;

namespace WelreZa.UI.Controller
{
    /// <summary>
    /// The progress window of a package: the scripts draw it from these events and cancel it
    /// through CheckCancel.
    /// </summary>
    public sealed class PackageForm
    {
        /// <summary>
        /// Volatile because the view sets it on one thread while the package thread reads it on
        /// another.
        /// </summary>
        private volatile bool _canceled;

        public event Action<int> BeforePackageEvent;
        public event Action<int> AfterPackageEvent;
        public event Action<int, string> ShowEvent;
        public event Action<int> CloseEvent;
        public event Action<int, string, int> PackageProgressChangeEvent;

        /// <summary>
        /// The user cancels the package being made.
        /// </summary>
        public void CheckCancel()
        {
            _canceled = true;
        }

        internal bool IsCanceled
        {
            get { return _canceled; }
        }

        internal void Show(int comicIndex, string caption)
        {
            // Cleared here so a cancel of an earlier package does not stop this one.
            _canceled = false;
            BeforePackageEvent.Call(comicIndex);
            ShowEvent.Call(comicIndex, caption);
        }

        internal void Progress(int comicIndex, string tip, int value)
        {
            PackageProgressChangeEvent.Call(comicIndex, tip, value);
        }

        /// <summary>
        /// The window is closed before the after-package event is raised.
        /// </summary>
        internal void Close(int comicIndex)
        {
            CloseEvent.Call(comicIndex);
            AfterPackageEvent.Call(comicIndex);
        }
    }

    /// <summary>
    /// The progress window of clearing episodes' files.
    /// </summary>
    public sealed class ClearForm
    {
        public event Action<int, string> ShowEvent;
        public event Action<int> CloseEvent;
        public event Action<int, string, string, int> ClearProgressChangeEvent;

        internal void Show(int comicIndex, string caption)
        {
            ShowEvent.Call(comicIndex, caption);
        }

        /// <summary>
        /// The value is the percent of the current episode's files deleted so far.
        /// </summary>
        internal void Progress(int comicIndex, string episodeName, string fileName, int value)
        {
            ClearProgressChangeEvent.Call(comicIndex, episodeName, fileName, value);
        }

        internal void Close(int comicIndex)
        {
            CloseEvent.Call(comicIndex);
        }
    }

    /// <summary>
    /// The progress window of cancelling episodes (their files are deleted).
    /// </summary>
    public sealed class ProgressForm
    {
        public event Action<int, string> ShowEvent;
        public event Action<int> CloseEvent;
        public event Action<int, string, string, int> ProgressChangeEvent;

        internal void Show(int comicIndex, string caption)
        {
            ShowEvent.Call(comicIndex, caption);
        }

        /// <summary>
        /// The value is the share of episodes passed so far, sent before each one is deleted.
        /// </summary>
        internal void Progress(int comicIndex, string comicName, string episodeName, int value)
        {
            ProgressChangeEvent.Call(comicIndex, comicName, episodeName, value);
        }

        internal void Close(int comicIndex)
        {
            CloseEvent.Call(comicIndex);
        }
    }
}
