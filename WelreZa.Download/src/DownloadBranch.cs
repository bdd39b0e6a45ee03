/*
 * A parent downloader is built first, and its Pre* hooks are bound then; children are added with
 * AddItem, which subscribes to their progress, done and error events. A progress event from any
 * child recomputes the parent's totals from a snapshot of the children. A done or error event also
 * checks whether every child has reached Downloaded or Error, and the _finished flag lets only one
 * caller end the parent. The list is guarded by a lock on itself and is read through copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WelreZa.Download
{
    /// <summary>
    /// Links a parent downloader to its children: keeps the parent's status in step through its
    /// Pre* hooks, sums the children's progress, and ends the parent with Done (or Error, when a
    /// child failed) once every child has finished.
    /// </summary>
    public class DownloadBranch<P, S> : IEnumerable<S> where P : IDownloadable where S : IDownloadable
    {
        /// <summary>
        /// The downloader whose status, times and progress this branch drives.
        /// </summary>
        private P _parent;
        /// <summary>
        /// Also the lock object for every read and change of the list.
        /// </summary>
        private List<S> _items = new List<S>();
        /// <summary>
        /// The first error reported by any child; later errors don't replace it.
        /// </summary>
        private Exception _error;
        /// <summary>
        /// Set to 1 by whichever child ends the parent; it stays 1 until Clear.
        /// </summary>
        private int _finished;

        /// <summary>
        /// Raised after the child is in the list, on the thread that called AddItem.
        /// </summary>
        public event Action<S> ItemAddedEvent;

        public DownloadBranch(P parent)
        {
            _parent = parent;
            // The hooks are assigned, not added to, so any Pre* actions set on the parent before
            // now are replaced.
            BindPreActions();
        }

        private void BindPreActions()
        {
            var events = _parent.Events;
            var properties = _parent.Properties;
            // Start records StartTime. Stop, error and done record EndTime. Pause and resume
            // change only the status.
            events.PreBeforeStartAction = d => { properties.Status = DownloadStatus.Downloading; properties.StartTime = DateTime.Now; };
            events.PreBeforePauseAction = d => properties.Status = DownloadStatus.Pausing;
            events.PreAfterPauseAction = d => properties.Status = DownloadStatus.Paused;
            events.PreAfterResumeAction = d => properties.Status = DownloadStatus.Downloading;
            events.PreBeforeStopAction = d => properties.Status = DownloadStatus.Stopping;
            events.PreAfterStopAction = d => { properties.Status = DownloadStatus.Stopped; properties.EndTime = DateTime.Now; };
            events.PreErrorAction = d => { properties.Status = DownloadStatus.Error; properties.EndTime = DateTime.Now; };
            events.PreDoneAction = d => { properties.Status = DownloadStatus.Downloaded; properties.EndTime = DateTime.Now; };
            // Copies the three values of the progress argument into the parent's properties.
            events.PreProgressChangeAction = (d, arg) =>
            {
                properties.BytesRecived = arg.BytesRecived;
                properties.TotalBytesToRecive = arg.TotalBytesToRecive;
                properties.ProgressPercentage = arg.ProgressPercentage;
            };
        }

        /// <summary>
        /// Lets the branch be refilled and end its parent again, since the error and the finished
        /// flag are cleared with the list.
        /// </summary>
        public void Clear()
        {
            lock (_items)
            {
                _items.Clear();
                _error = null;
                _finished = 0;
            }
        }

        public void AddItem(S item)
        {
            item.Events.ProgressChangedEvent += OnItemProgressChanged;
            item.Events.AfterDoneEvent += OnItemFinished;
            // An error counts as finishing: it is recorded, then it goes down the same path as
            // done.
            item.Events.AfterErrorEvent += (d, e) =>
            {
                _error = _error ?? e;
                OnItemFinished(d);
            };
            lock (_items)
            {
                _items.Add(item);
            }
            if (ItemAddedEvent != null)
            {
                ItemAddedEvent(item);
            }
        }

        private void OnItemProgressChanged(IDownloadable item)
        {
            var items = this.ToList();
            var done = items.Count(i => i.Properties.Status == DownloadStatus.Downloaded);
            // The bytes are summed over the children. The percentage counts only children that are
            // Downloaded, not bytes and not errored children. Example: 4 children with 1
            // Downloaded give 25.0; no children give 0.
            _parent.Events.ProgressChanged(new DownloadProgressChangeEventArg(
                items.Sum(i => i.Properties.BytesRecived),
                items.Sum(i => i.Properties.TotalBytesToRecive),
                items.Count == 0 ? 0 : done * 100.0 / items.Count));
        }

        /// <summary>
        /// The parent is ended once, by whichever child finishes last.
        /// </summary>
        private void OnItemFinished(IDownloadable item)
        {
            // Progress is refreshed first, so the parent shows the final totals before it is
            // ended.
            OnItemProgressChanged(item);
            // The method returns while any child has not reached Downloaded or Error, so a Stopped
            // or Paused child keeps the parent from ending. Once all have, Exchange hands back 0
            // only to the first caller. Example: of 3 children, 2 are Downloaded and 1 is in
            // Error; the first of them to arrive swaps 0 for 1 and ends the parent with that
            // error.
            if (DownloadedWithErrorCount < ItemCount || Interlocked.Exchange(ref _finished, 1) == 1)
            {
                return;
            }
            // A single child error makes the whole parent end in Error.
            if (_error == null)
            {
                _parent.Events.Done();
            }
            else
            {
                _parent.Events.Error(_error);
            }
        }

        private int CountOf(params DownloadStatus[] statuses)
        {
            // Each call enumerates a fresh snapshot, so two counts read one after the other can
            // disagree while children change state.
            return this.Count(i => statuses.Contains(i.Properties.Status));
        }

        public int ItemCount { get { lock (_items) return _items.Count; } }
        public int InitializationCount { get { return CountOf(DownloadStatus.Initialization); } }
        public int DownloadingCount { get { return CountOf(DownloadStatus.Downloading); } }
        public int DownloadedCount { get { return CountOf(DownloadStatus.Downloaded); } }
        /// <summary>
        /// The children that have ended, which OnItemFinished compares with ItemCount.
        /// </summary>
        public int DownloadedWithErrorCount { get { return CountOf(DownloadStatus.Downloaded, DownloadStatus.Error); } }
        public int PausingCount { get { return CountOf(DownloadStatus.Pausing); } }
        public int StoppingCOunt { get { return CountOf(DownloadStatus.Stopping); } }
        public int ErrorCount { get { return CountOf(DownloadStatus.Error); } }
        public int PausedCount { get { return CountOf(DownloadStatus.Paused); } }
        public int StoppedCount { get { return CountOf(DownloadStatus.Stopped); } }

        /// <summary>
        /// Enumerates a copy, so children may be added while callers walk the branch.
        /// </summary>
        public IEnumerator<S> GetEnumerator()
        {
            lock (_items)
            {
                // The copy is made under the lock, and the lock is released before the caller
                // enumerates.
                return _items.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
