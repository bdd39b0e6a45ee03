/*
 * Update group for the updater itself: it downloads the listed files in this process, then starts
 * UpdatorGasket.exe with one encoded argument to install them. Items makes fresh FileUpdateItem
 * objects on every read, so DownloadItems keeps the list it works on in _downloadingItems, and
 * CancelDownloadItems reaches those same objects. Both shared fields are volatile, so a cancel
 * written on another thread is seen by the download loop.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace WelreZa.Updator.New
{
    using IxbeVo.Api.Thrift.Updator;
    public class UpdatorUpdateGroup : IUpdateGroup
    {

        private const string UPDATE_GASKET_NAME = "UpdatorGasket.exe"; 

        private FileUpdateResult _result;
        private volatile bool _isCancel;
        private volatile List<IUpdateItem> _downloadingItems;

        private int _updatorProcessID;
        private int _applicationProcessID;
        private string _applicationPath;
      
        public UpdatorUpdateGroup(FileUpdateResult result, int updatorProcessID, int applicationProcessID, string applicationPath)
        {
            _result = result;
            _updatorProcessID = updatorProcessID;
            _applicationProcessID = applicationProcessID;
            _applicationPath = applicationPath;
        }


        public bool HasNewVersion
        {
            get { return _result.HasNewVersion; }
        }

        public string NewVersion
        {
            get { return _result.Version; }
        }

        public bool IsForce
        {
            get { return _result.Force; }
        }

        public string Description
        {
            get { return _result.Description; }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// There is no cache: every read creates new item objects from _result.Items, so two reads
        /// never share objects, and Count builds a whole list only to count it.
        /// </summary>
        public List<IUpdateItem> Items
        {
            get
            {
                List<IUpdateItem> items = new List<IUpdateItem>();
                foreach (var item in _result.Items)
                {
                    items.Add(new FileUpdateItem(item));
                }
                return items;
            }
        }

        /// <summary>
        /// The list is stored before the loop so that a cancel from another thread reaches the
        /// objects being downloaded. The flag is checked only between items, and the first
        /// exception ends the loop after error is called.
        /// </summary>
        public void DownloadItems(Action<IUpdateItem, int, int> done, Action<Exception> error)
        {
            _isCancel = false;
            int index = 0;
            List<IUpdateItem> downloadItems = Items;
            _downloadingItems = downloadItems;
            foreach (var item in downloadItems)
            {
                if (_isCancel)
                {
                    return;
                }
                try
                {
                    item.Download();

                    index++;
                    if (done != null)
                    {
                        done(item, index, Count);
                    }
                }
                catch (Exception e)
                {
                    if (error != null)
                    {
                        error(e);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Falls back to a fresh Items list when no download has started; those objects have never
        /// downloaded anything. The first item whose Cancel throws ends the loop.
        /// </summary>
        public void CancelDownloadItems(Action<IUpdateItem, int, int> done, Action<Exception> error)
        {
            _isCancel = true;
            int index = 0;
            foreach (var item in _downloadingItems ?? Items)
            {
                try
                {
                    item.Cancel();

                    index++;
                    if (done != null)
                    {
                        done(item, index, Count);
                    }
                }
                catch (Exception e)
                {
                    if (error != null)
                    {
                        error(e);
                    }
                    return;
                }
            }
        }

        public void InstallItems(Action<IUpdateItem, int, int> done, Action<Exception> error)
        {
            // For one item the text looks like app.exe|12|34|privatia.welreza|u.exe|s1|i1. That is
            // the application path, the two process IDs, the flag and the entry assembly's path,
            // followed by a save path and an install path for each item.
            StringBuilder arg = new StringBuilder();

            // The gasket's format, as the old UpdatorUpdateGroup writes it; the updator always runs with the call flag "privatia.welreza".
            arg.Append(_applicationPath).Append("|").Append(_applicationProcessID).Append("|").Append(_updatorProcessID)
                .Append("|privatia.welreza|").Append(System.Reflection.Assembly.GetEntryAssembly().Location);

            // These are new item objects rather than the ones DownloadItems used; only their
            // UpdateItemInfo paths are read.
            foreach (var item in Items)
            {
                arg.Append("|").Append(item.UpdateItemInfo.SavePath).Append("|").Append(item.UpdateItemInfo.InstallPath);
            }
            // Base64 text has no spaces or quotes, so the whole list reaches the gasket as one
            // argument.
            string argStr = arg.ToBase64();

            // The gasket is looked for in this AppDomain's base directory, which need not be the
            // folder of _applicationPath.
            string gasketPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UPDATE_GASKET_NAME);

            // Nothing waits for the gasket or reads its result, so done and error are never
            // called.
            Process update = new Process();
            update.StartInfo = new ProcessStartInfo(gasketPath, argStr);
            update.Start();
        }

        /// <summary>
        /// Empty: once the gasket has started, nothing here can stop it.
        /// </summary>
        public void CancelInstallItems(Action<IUpdateItem, int, int> done, Action<Exception> error)
        {
        }
    }
}
