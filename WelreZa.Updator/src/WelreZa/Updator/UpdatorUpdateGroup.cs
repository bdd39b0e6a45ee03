/*
 * Updates the updater itself. Downloading works as in the application group, but InstallItems does
 * not install anything here. Instead it packs the application path, both process IDs, the call
 * flag, this program's path and each item's save and install paths into one Base64 argument. It
 * then starts UpdatorGasket.exe from the base directory with that argument. DownloadItems builds
 * the item list, so it must run before Count, CancelDownloadItems and InstallItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WelreZa.Updator
{
    public class UpdatorUpdateGroup : IUpdateGroup
    {
        #region 成员

        private FileUpdateResult _result;
        private List<IUpdateItem> _currentItems;
        private Boolean _isCancel;

        private Int32 _updatorProcessID;
        private Int32 _applicationProcessID;
        private String _applicationPath;
        private String _callFalg;
        #endregion

        #region 构造函数
        public UpdatorUpdateGroup(FileUpdateResult result, Int32 updatorProcessID,Int32 applicationProcessID, String applicationPath, String callFlag)
        {
            this._result = result;
            this._updatorProcessID = updatorProcessID;
            this._applicationProcessID = applicationProcessID;
            this._applicationPath = applicationPath;
            this._callFalg = callFlag;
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
            // No process is ended here. The list is rebuilt and the cancel flag cleared on each
            // call.
            this._currentItems = this.GetUpdateItems();
            this._isCancel = false;
            //开始下载列表中的项
            Int32 hadDown = 0;
            // done gets the item, the count so far and the total. The cancel flag is checked only
            // between items, and the first failure is reported and ends the loop.
            foreach (IUpdateItem item in this._currentItems)
            {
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
            // Cancel failures are reported but the loop continues, so hadDown counts only
            // successful cancels.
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
            StringBuilder argBuilder = new StringBuilder();
            argBuilder.Append(_applicationPath).Append("|")
                .Append(_applicationProcessID).Append("|")
                .Append(_updatorProcessID).Append("|")
                .Append(_callFalg).Append("|")
                .Append(System.Reflection.Assembly.GetEntryAssembly().Location);//程序文件路径
            foreach (IUpdateItem item in this._currentItems)
            {
                argBuilder.Append("|").Append(item.UpdateItemInfo.SavePath)
                          .Append("|").Append(item.UpdateItemInfo.InstallPath);
            }
            // Base64 leaves only letters, digits, '+', '/' and '=', so paths with spaces still
            // pass as one command-line argument. The bytes must be decoded with the same encoding
            // to recover the text.
            String arg = Convert.ToBase64String(Encoding.Default.GetBytes(argBuilder.ToString()));
            String gasketPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdatorGasket.exe");
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo = new System.Diagnostics.ProcessStartInfo(gasketPath, arg);
            // Returns as soon as the gasket is started, and this method invokes neither done nor
            // error.
            process.Start();
        }

        public void CancelInstallItems(Action<IReadOnlyUpdateItem, Int32, Int32> done, Action<Exception> error)
        {
            // Always throws, because installation cannot be cancelled.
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
    }
}
