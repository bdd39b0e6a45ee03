/*
 * Read-only record of one file update as FileUpdateItem computes it: the bare file name, the temp
 * path it downloads to, the path it is installed at, and its source URL.
 */
using IxbeVo.Api.Thrift.Updator;

namespace WelreZa.Updator.New
{
    public class UpdateItemInfo
    {
        public string FileName { get; private set; }
        public string SavePath { get; private set; }
        public string InstallPath { get; private set; }
        public string Url { get; private set; }

        public UpdateItemInfo(string fileName, string savePath, string installPath, string url)
        {
            this.FileName = fileName;
            this.SavePath = savePath;
            this.InstallPath = installPath;
            this.Url = url;
        }
    }
}
