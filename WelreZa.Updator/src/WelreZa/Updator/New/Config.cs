/*
 * Static settings shared across the process: UpdateClient sets IP and Port before it builds the
 * service wrapper, and the update items combine TempDirectory and RootDirectory into their
 * download and install paths.
 */
namespace WelreZa.Updator.New
{
    public static class Config
    {
        public static string IP
        {
            get;
            set;
        }

        public static int Port
        {
            get;
            set;
        }

        public static string TempDirectory
        {
            get;
            set;
        }

        public static string RootDirectory
        {
            get;
            set;
        }
    }
}
