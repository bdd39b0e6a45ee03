/*
 * Describes one site pack offered by the server: it exposes the pack's metadata from the
 * SitePackInfoResult and moves its file from the temp directory into data\site under the root.
 * Download fetches the file with a timed WebClient, logs the URL and temp path to the console, and
 * calls done only if the download succeeds. Install replaces any existing pack and then calls
 * done. Both first check that the temp path and the install path stay inside their base
 * directories, and Install expects Download to have already run.
 */
using System;
using System.IO;
using System.Net;
using IxbeVo.Api.Thrift.Updator;

namespace WelreZa.Updator.New
{
    public class SitePackUpdateItem : ISitePackItem
    {
        /// <summary>
        /// Uses backslashes and is joined by string concatenation, so FileName "a.pack" installs to
        /// Root\data\site\a.pack.
        /// </summary>
        private static readonly string relativePath = @"data\site\";
        private SitePackInfoResult _result;
        private WebClient webClient;
        private readonly string savePath;
        private readonly string installPath;

        public SitePackUpdateItem(SitePackInfoResult result)
        {
            this._result = result;
            // Unlike FileUpdateItem, the whole FileName is combined here, so a name containing
            // folders is saved into matching subfolders of TempDirectory.
            savePath = Path.Combine(Config.TempDirectory, _result.FileName);
            installPath = Path.Combine(Config.RootDirectory, relativePath + _result.FileName);
        }

        public string Name
        {
            get
            {
                return _result.Name;
            }
        }

        public string FileName
        {
            get
            {
                return _result.FileName;
            }
        }

        public int ComicCount
        {
            get
            {
                return _result.ComicCount;
            }
        }

        public string UpdateTime
        {
            get
            {
                return _result.UpdateTime;
            }
        }

        public string RequiredVersion
        {
            get
            {
                return _result.RequiredVersion;
            }
        }

        public string Url
        {
            get
            {
                return _result.Url;
            }
        }

        public void Download(Action done)
        {
            try
            {
                CheckPaths();
                Uri u = new Uri(this._result.Url);
                if (webClient != null)
                {
                    webClient.Dispose();
                }
                webClient = DownloadExtension.GetWebClient();
                Console.WriteLine("下载地址:" + _result.Url);
                Console.WriteLine("保存路径:" + savePath);
                webClient.DownloadFile(_result.Url, savePath);
                webClient.Dispose();
                // Reached only after DownloadFile has returned, so done never runs for a failed
                // download.
                if (done != null)
                {
                    done.Invoke();
                }
            }
            catch
            {
                // Prints a separator after the failure, and the bare throw rethrows the original
                // exception with its stack trace intact.
                Console.WriteLine("-----------------");
                throw;
            }
        }

        public void Cancel()
        {
            if (webClient != null)
            {
                // Dispose does not stop a running DownloadFile; CancelAsync aborts its request.
                webClient.CancelAsync();
            }
        }

        public void Install(Action done)
        {
            Console.WriteLine("安装路径:" + installPath);
            CheckPaths();
            // The existing pack is deleted outright rather than backed up, because File.Move
            // throws when the target already exists; this item has no rollback.
            if (File.Exists(installPath))
            {
                File.Delete(installPath);
            }
            // Throws if the temp file does not exist, which is the case when Download did not run
            // or did not finish.
            File.Move(savePath, installPath);
            if (done != null)
            {
                done.Invoke();
            }
        }

        private void CheckPaths()
        {
            // The install check uses Root\data\site\ as its base, so a pack must land in that
            // folder or below it, not just anywhere under the root.
            if (!IsInside(Config.TempDirectory, savePath) || !IsInside(Path.Combine(Config.RootDirectory ?? string.Empty, relativePath), installPath))
            {
                throw new InvalidOperationException("Site pack file name is outside the target directory: " + _result.FileName);
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and compares them by prefix, ignoring case. The
        /// trailing separator stops a base of X\site from matching X\site2, and a null or empty
        /// base falls back to the current directory.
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
