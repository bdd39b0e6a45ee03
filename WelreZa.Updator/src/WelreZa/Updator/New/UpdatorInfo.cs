/*
 * Holds the updater's process id and version as values set only at construction.
 */
namespace WelreZa.Updator.New
{
    public sealed class UpdatorInfo
    {
        public int PID { get; private set; }
        public string Version { get; private set; }
        public UpdatorInfo(int pid, string version)
        {
            this.PID = pid;
            this.Version = version;
        }
    }
}
