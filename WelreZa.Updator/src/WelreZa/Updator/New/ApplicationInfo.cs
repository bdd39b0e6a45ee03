/*
 * Holds an application's path, temp and root directories, process id, version and .NET version as
 * values set only at construction, and also pushes the directories into the shared Config.
 */
namespace WelreZa.Updator.New
{
    public sealed class ApplicationInfo
    {
        public string Path { get; private set; }
        public string TempDir { get; private set; }
        public string RootDir { get; private set; }
        public int PID { get; private set; }
        public string Version { get; private set; }
        public string DOTNETVersion { get; private set; }
        public ApplicationInfo(string path, string temp, string root, int pid, string version, string dotNetVersion)
        {
            this.Path = path;
            this.TempDir = temp;
            this.RootDir = root;
            this.PID = pid;
            this.Version = version;
            this.DOTNETVersion = dotNetVersion;

            // Every new instance overwrites Config's directories, so the latest one constructed
            // wins.
            Config.TempDirectory = temp;
            Config.RootDirectory = root;
        }
    }
}
