/*
 * Turns a list of SitePackInfoResult records into SitePackUpdateItem wrappers and runs download or
 * cancel over them in list order, reporting progress through callbacks. Both operations stop at
 * the first exception, pass it to error and leave the remaining items untouched.
 */
using System;
using System.Collections.Generic;
using IxbeVo.Api.Thrift.Updator;

namespace WelreZa.Updator.New
{
    /// <summary>
    /// Wraps the site pack results. The list passed in must not be null, because Items enumerates
    /// it when it is first read.
    /// </summary>
    public class SitePackUpdateGroup
    {
        /// <summary>
        /// _items stays null until Items is first read, then holds the cached wrappers for the
        /// group's lifetime; later changes to the list held in _resultList are not picked up.
        /// </summary>
        private List<SitePackInfoResult> _resultList = null;
        private List<SitePackUpdateItem> _items = null;

        public SitePackUpdateGroup(List<SitePackInfoResult> resultList)
        {
            _resultList = resultList;
        }

        /// <summary>
        /// The SitePackUpdateItem wrappers are built once and reused; every read of Items or Count
        /// allocates a fresh list.
        /// </summary>
        public List<SitePackUpdateItem> Items
        {
            get
            {
                if (_items == null)
                {
                    var items = new List<SitePackUpdateItem>();
                    foreach (var info in _resultList)
                    {
                        items.Add(new SitePackUpdateItem(info));
                    }
                    _items = items;
                }
                return new List<SitePackUpdateItem>(_items);
            }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public void DownloadItems(Action<SitePackUpdateItem, int, int> load,
            Action<SitePackUpdateItem, int, int> done,
            Action<Exception> error)
        {
            // index counts items finished so far, so done receives a 1-based position; for three
            // items the calls are (first, 1, 3), (second, 2, 3), (third, 3, 3).
            int index = 0;
            foreach (var item in Items)
            {
                try
                {
                    // The lambda captures index itself, not a copy; when Download invokes it
                    // before returning, index + 1 is this item's 1-based position.
                    item.Download(() =>
                    {
                        if (load != null)
                        {
                            load(item, index + 1, Count);
                        }
                    });
                    index++;
                    if (done != null)
                    {
                        done(item, index, Count);
                    }
                }
                catch (Exception exc)
                {
                    if (error != null)
                    {
                        error(exc);
                    }
                    // Returning here means a failure on the second of three items yields one done
                    // call, one error call, and no attempt on the third.
                    return;
                }
            }
        }

        public void CancelDownloadItems(Action<SitePackUpdateItem, int, int> done, Action<Exception> error)
        {
            int index = 0;
            foreach (var item in Items)
            {
                try
                {
                    // Cancel is called on every item in order, with the same
                    // stop-at-first-exception rule as DownloadItems.
                    item.Cancel();
                    index++;
                    if (done != null)
                    {
                        done(item, index, Count);
                    }
                }
                catch (Exception exc)
                {
                    if (error != null)
                    {
                        error(exc);
                    }
                    return;
                }
            }
        }
    }
}
