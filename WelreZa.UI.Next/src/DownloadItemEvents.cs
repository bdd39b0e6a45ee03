/*
 * Raises a download item's notifications to outside subscribers, always passing the one sender
 * fixed at construction. The widget calls the internal methods. Each method checks for subscribers
 * first, so raising an event with none attached does nothing. Two events hand callbacks to the
 * subscriber: Update passes a progress callback and an error callback, and CheckUpdate passes a
 * callback that must receive the check result.
 */
using System;

namespace WelreZa.UI.Next
{
    public class DownloadItemEvents<T>
    {
        /// <summary>
        /// Handlers get the sender, a callback to report progress as a percentage, and a callback
        /// to report failure.
        /// </summary>
        public event Action<T, Action<int>, Action> UpdateEvent;
        public event Action<T> StopEvent;
        /// <summary>
        /// The handler answers through the callback; the widget treats a null result as a failed
        /// check.
        /// </summary>
        public event Action<T, Action<DownloadCheckEventArg>> CheckUpdateEvent;
        public event Action<T, bool> CheckStatusChangedEvent;
        public event Action<T, int, string> LabelChangedEvent;
        public event Action<T, string> StatusChangedEvent;
        public event Action<T, DownloadItemStatus> DownloadStatusChangedEvent;

        private T sender;

        public DownloadItemEvents(T sender)
        {
            this.sender = sender;
        }

        internal void Update(Action<int> notify, Action error)
        {
            if (UpdateEvent != null)
            {
                UpdateEvent(sender, notify, error);
            }
        }

        internal void UpdatePause()
        {
            if (StopEvent != null)
            {
                StopEvent(sender);
            }
        }

        internal void CheckUpdate(Action<DownloadCheckEventArg> action)
        {
            if (CheckUpdateEvent != null)
            {
                CheckUpdateEvent(sender, action);
            }
        }

        internal void CheckStatusChanged(bool status)
        {
            if (CheckStatusChangedEvent != null)
            {
                CheckStatusChangedEvent(sender, status);
            }
        }

        internal void LabelChanged(int index, string text)
        {
            if (LabelChangedEvent != null)
            {
                LabelChangedEvent(sender, index, text);
            }
        }

        internal void StatusChanged(string status)
        {
            if (this.StatusChangedEvent != null)
            {
                StatusChangedEvent(sender, status);
            }
        }

        internal void DownloadStatusChanged(DownloadItemStatus status)
        {
            if (this.DownloadStatusChangedEvent != null)
            {
                DownloadStatusChangedEvent(sender, status);
            }
        }
    }

}
