/*
 * Handles one program file that the server reported as updatable. The constructor works out a temp
 * download path and an install path under the root. Download fetches the file with a timed
 * WebClient, and Install then moves it into place, setting the old file aside as a .bak copy
 * during the swap. Before touching the disk, Download and Install both check that the computed
 * paths stay inside their configured directories, so a name that climbs out with .. is rejected.
 * Download must have run before Install, and Rollback puts back a .bak copy if one is left over.
 */
using System;
using System.IO;
using System.Net;

namespace WelreZa.Updator.New
{
    using IxbeVo.Api.Thrift.Updator;
    public class FileUpdateItem : IUpdateItem
    {
        private FileUpdateResultItem _result;
        private WebClient webclient;
        private UpdateItemInfo _itemInfo;
        private string _backupFileName;

        public FileUpdateItem(FileUpdateResultItem result)
        {
            this._result = result;
            // Only the last segment of FileName is used for the temp copy, so FileName "bin\a.dll"
            // downloads to TempDirectory\a.dll.
            string fileName = Path.GetFileName(_result.FileName);
            string downloadPath = Path.Combine(Config.TempDirectory, fileName);
            // SavePath and FileName are joined by plain string concatenation, not Path.Combine, so
            // SavePath needs a trailing separator; for example, "lib\" plus "a.dll" installs to
            // Root\lib\a.dll.
            string installPath = Path.Combine(Config.RootDirectory, _result.SavePath + _result.FileName);
            _backupFileName = installPath + ".bak";
            _itemInfo = new UpdateItemInfo(fileName, downloadPath, installPath, _result.Url);
        }

        public void Download()
        {
            CheckPaths();
            // Building the Uri throws UriFormatException on a malformed Url before any client is
            // created.
            Uri u = new Uri(this._result.Url);
            if (webclient != null)
            {
                webclient.Dispose();
            }
            webclient = DownloadExtension.GetWebClient();
            // This call blocks and returns only once the whole file has been written to SavePath.
            webclient.DownloadFile(_result.Url, _itemInfo.SavePath);
            webclient.Dispose();
        }

        public void Cancel()
        {
            if (webclient != null)
            {
                // Dispose does not stop a running DownloadFile; CancelAsync aborts its request.
                webclient.CancelAsync();
            }
        }

        public void Install()
        {
            CheckPaths();
            // Any existing install is moved aside so Rollback can restore it. A stale .bak is
            // deleted first because File.Move throws when the target already exists.
            if (File.Exists(_itemInfo.InstallPath))
            {
                if (File.Exists(_backupFileName))
                {
                    File.Delete(_backupFileName);
                }
                File.Move(_itemInfo.InstallPath, _backupFileName);
            }

            // Throws if SavePath does not exist, which is the case when Download did not run or
            // did not finish.
            File.Move(_itemInfo.SavePath, _itemInfo.InstallPath);

            // Once the new file is in place the backup is no longer needed, so after a successful
            // Install, Rollback has nothing to restore.
            if (File.Exists(_backupFileName))
            {
                File.Delete(_backupFileName);
            }
        }

        public UpdateItemInfo UpdateItemInfo
        {
            get
            {
                return _itemInfo;
            }
        }

        public void Rollback()
        {
            //回滚
            if (!IsInside(Config.RootDirectory, _itemInfo.InstallPath))
            {
                return;
            }
            // Only acts when a .bak is left over, which happens when Install stopped between
            // moving the old file aside and deleting the backup; if InstallPath exists again by
            // then, File.Move throws.
            if (File.Exists(_backupFileName))
            {
                File.Move(_backupFileName, _itemInfo.InstallPath);
            }
        }

        /// <summary>
        /// Throws before any network or disk work if either path resolves outside its base
        /// directory.
        /// </summary>
        private void CheckPaths()
        {
            if (!IsInside(Config.TempDirectory, _itemInfo.SavePath) || !IsInside(Config.RootDirectory, _itemInfo.InstallPath))
            {
                throw new InvalidOperationException("Update file path is outside the target directory: " + _result.SavePath + _result.FileName);
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and compares them by prefix, ignoring case. The
        /// added trailing separator stops C:\app from matching C:\app2\x, and a null or empty base
        /// falls back to the current directory.
        /// </summary>
        private static bool IsInside(string baseDirectory, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
