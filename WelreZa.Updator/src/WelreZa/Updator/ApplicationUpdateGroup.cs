/*
 * Updates an application from a FileUpdateResult. DownloadItems first ends the running application
 * process, turns each result entry into a FileUpdateItem and downloads them in order. InstallItems
 * installs that same list, restarts the application and ends the current process. Only
 * DownloadItems builds the list, so Count and the later calls need it to run first;
 * CancelDownloadItems sets _isCancel so that the download loop stops before its next item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreZa.Updator
{
    public class ApplicationUpdateGroup : IUpdateGroup
    {
        #region 成员

        private FileUpdateResult _result;
        /// <summary>
        /// Null until DownloadItems fills it, and Count, CancelDownloadItems and InstallItems all
        /// read it.
        /// </summary>
        private List<IUpdateItem> _currentItems;
        private Boolean _isCancel;

        private Int32 _applicationProcessID;
        private String _applicationPath;
        #endregion

        #region 构造函数
        public ApplicationUpdateGroup(FileUpdateResult result, Int32 applicationProcessID, String appPath)
        {
            this._result = result;
            this._applicationPath = appPath;
            this._applicationProcessID = applicationProcessID;
            this._isCancel = false;
        }
        #endregion

        #region 公共方法
        public Boolean IsForce()
        {
            return this._result.Force;
        } 
        #endregion

        #region IUpdateGroup 成员

        public String Description
        {
            get { return _result.Description; }
        }

        public Int32 Count
        {
            get { return _currentItems.Count; }
        }

        public void DownloadItems(Action<IReadOnlyUpdateItem, Int32, Int32> done, Action<Exception> error)
        {
            try
            {
                // Ends the application so its files can be replaced later. Any failure here, such
                // as the process having already exited, is swallowed and the download still goes
                // ahead.
                System.Diagnostics.Process process = System.Diagnostics.Process.GetProcessById(_applicationProcessID);
                if (process != null)
                {
                    process.Kill();
                    process.WaitForExit();
                }
            }
            catch { }
            // The list is rebuilt and the flag reset on each call, so a cancel from an earlier run
            // does not stop this one.
            this._currentItems = this.GetUpdateItems();
            this._isCancel = false;
            //1.开始下载列表中的项
            Int32 hadDown = 0;
            // done gets the item, the count so far and the total, e.g. (item, 1, 3), (item, 2, 3),
            // (item, 3, 3) for three items. The first failed download reports its exception and
            // ends the loop.
            foreach (IUpdateItem item in this._currentItems)
            {
                // Checked only between items, so a download already under way finishes first.
                if (_isCancel)
                    return;
                try
                {
                    item.Download();
                    hadDown++;
                    //下载完成 开始下一个
                    if (done != null)
                        done.Invoke(item, hadDown, this.Count);
                    continue;
                }
                catch (Exception ex)
                {
                    //下载出问题
                    if (error != null)
                        error.Invoke(ex);
                    return;
                }
            }
        }

        public void CancelDownloadItems(Action<IReadOnlyUpdateItem, Int32, Int32> done, Action<Exception> error)
        {
            // Stops DownloadItems before its next item, then cancels each item. Unlike the
            // download loop, a failure is reported and the loop goes on, so hadDown counts only
            // the items cancelled without error.
            this._isCancel = true;
            Int32 hadDown = 0;
            foreach (IUpdateItem item in this._currentItems)
            {
                try
                {
                    item.Cancel();
                    hadDown++;
                    //下载完成 开始下一个
                    if (done != null)
                        done.Invoke(item, hadDown, this.Count);
                    continue;
                }
                catch (Exception ex)
                {
                    //下载出问题
                    if (error != null)
                        error.Invoke(ex);
                }
            }
        }

        public void InstallItems(Action<IReadOnlyUpdateItem, Int32, Int32> done, Action<Exception> error)
        {
            Int32 hadDown = 0;
            Boolean isSuccess = true;
            // A failed install is reported but the remaining items are still installed.
            foreach (IUpdateItem item in this._currentItems)
            {
                try
                {
                    item.Install();
                    hadDown++;
                    if (done != null)
                        done.Invoke(item, hadDown, this.Count);
                    continue;
                }
                catch (Exception ex)
                {
                    isSuccess = false;
                    if (error != null)
                        error.Invoke(ex);
                }
            }
            // Only when every item installed is the application started again; this process then
            // kills itself, so the call does not return.
            if (isSuccess)
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo = new System.Diagnostics.ProcessStartInfo(this._applicationPath);
                process.Start();
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }

        public void CancelInstallItems(Action<IReadOnlyUpdateItem, Int32, Int32> done, Action<Exception> error)
        {
            // Installing cannot be cancelled; this always throws.
            throw new NotSupportedException();
        }

        #endregion

        #region 私有函数

        private List<IUpdateItem> GetUpdateItems()
        {
            List<IUpdateItem> list = new List<IUpdateItem>();
            foreach (FileUpdateResultItem item in _result.Items)
            {
                list.Add(new FileUpdateItem(item));
            }
            return list;
        } 
        #endregion


        public string Version
        {
            get { return this._result.Version; }
        }
    }
}
