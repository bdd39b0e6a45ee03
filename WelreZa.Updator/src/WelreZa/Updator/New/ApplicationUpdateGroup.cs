/*
 * Update group for the main program: it wraps one FileUpdateResult, exposes its version,
 * description and force flag, and turns its entries into FileUpdateItem objects that are
 * downloaded, cancelled and installed one at a time. Items builds that list once, so later calls
 * share the same item objects, and a cancel or install reaches the items that were downloaded.
 * Callers download first and then install. A failed install rolls every item back, and nothing in
 * this class stops or restarts the program.
 */
using System;
using System.Collections.Generic;

namespace WelreZa.Updator.New
{
    // Inside the namespace, so these names win over the old generation's global Thrift types.
    using IxbeVo.Api.Thrift.Updator;
    public class ApplicationUpdateGroup : IUpdateGroup
    {
        private FileUpdateResult _result;
        private List<IUpdateItem> _items;
        private bool _isCancel;
        private int _applicationProcessID;
        private string _applicationPath;

        public ApplicationUpdateGroup(FileUpdateResult result, int applicationProcessID, string applicationPath)
        {
            _result = result;
            _applicationProcessID = applicationProcessID;
            _applicationPath = applicationPath;
            _isCancel = false;
        }

        public FileUpdateResult Result
        {
            get { return _result; }
        }

        public bool HasNewVersion
        {
            get
            {
                return _result.HasNewVersion;
            }
        }

        public string NewVersion
        {
            get
            {
                return _result.Version;
            }
        }

        public string Description
        {
            get
            {
                return _result.Description;
            }
        }

        public bool IsForce
        {
            get
            {
                return _result.Force;
            }
        }

        public int Count
        {
            get
            {
                return Items.Count;
            }
        }

        /// <summary>
        /// The list is built on first use and cached in _items. Each get returns a new list holding
        /// the same item objects, so a caller can change the returned list without touching the
        /// cache. Count copies the list on every read.
        /// </summary>
        public List<IUpdateItem> Items
        {
            get
            {
                if (_items == null)
                {
                    List<IUpdateItem> result = new List<IUpdateItem>();
                    foreach (var item in _result.Items)
                    {
                        result.Add(new FileUpdateItem(item));
                    }
                    _items = result;
                }
                return new List<IUpdateItem>(_items);
            }
        }

        /// <summary>
        /// Items run in list order, and _isCancel is read only before each item, so a cancel stops
        /// the later items while the current one goes on. With three items, done gets (item, 1, 3),
        /// (item, 2, 3) and (item, 3, 3). The first exception goes to error and ends the loop.
        /// </summary>
        public void DownloadItems(Action<IUpdateItem, int,int> done, Action<Exception> error)
        {
            _isCancel = false;
            int count = 0;
            foreach (IUpdateItem item in Items)
            {
                if (_isCancel)
                {
                    break;
                }
                try
                {
                    item.Download();
                    count++;
                    if (done != null)
                    {
                        done.Invoke(item, count, this.Count);
                    }
                }
                catch(Exception ex)
                {
                    if (error != null)
                    {
                        error.Invoke(ex);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the flag that DownloadItems reads, then calls Cancel on each item. The first item
        /// whose Cancel throws ends the loop, and the items after it are not cancelled.
        /// </summary>
        public void CancelDownloadItems(Action<IUpdateItem, int, int> done, Action<Exception> error)
        {
            _isCancel = true;
            int count = 0;
            foreach (IUpdateItem item in Items)
            {
                try
                {
                    item.Cancel();
                    count++;
                    if (done != null)
                    {
                        done.Invoke(item, count, this.Count);
                    }
                }
                catch(Exception ex)
                {
                    if (error != null)
                    {
                        error.Invoke(ex);
                    }
                    break;
                }
            }
        }

        public void InstallItems(Action<IUpdateItem, int, int> done, Action<Exception> error)
        {
            int count = 0;
            bool isFailed = false;
            foreach (IUpdateItem item in Items)
            {
                try
                {
                    item.Install();
                    count++;
                    if (done != null)
                    {
                        done.Invoke(item, count, this.Count);
                    }
                }
                catch(Exception ex)
                {
                    if (error != null)
                    {
                        error.Invoke(ex);
                    }
                    isFailed = true;
                    break;
                }
            }
            // After the first failed install, Rollback runs on every item in list order, including
            // the failed item and those never installed. An exception from Rollback is not caught
            // here and leaves this method.
            if (isFailed)
            {
                //执行回滚
                foreach (IUpdateItem item in Items)
                {
                    item.Rollback();
                }
            }
        }

        /// <summary>
        /// Does nothing, and the callbacks are never called.
        /// </summary>
        public void CancelInstallItems(Action<IUpdateItem, int, int> done, Action<Exception> error)
        {
        }
    }
}
