/*
 * Immutable bundle of the application, updater and server descriptions passed to UpdateClient.
 * UpdateClient reads the server address and port from it, along with the versions, process ids and
 * paths it uses in its queries.
 */
namespace WelreZa.Updator.New
{
    public sealed class LocalInfo
    {
        private ApplicationInfo appInfo;
        private UpdatorInfo updatorInfo;
        private ServerInfo serverInfo;

        /// <summary>
        /// The references are stored as given. UpdateClient's constructor reads ServerInfo right
        /// away, so it must not be null at that point.
        /// </summary>
        public LocalInfo(ApplicationInfo appInfo, UpdatorInfo updatorInfo, ServerInfo serverInfo)
        {
            this.appInfo = appInfo;
            this.updatorInfo = updatorInfo;
            this.serverInfo = serverInfo;
        }

        public ApplicationInfo ApplicationInfo
        {
            get
            {
                return appInfo;
            }
        }

        public UpdatorInfo UpdatorInfo
        {
            get
            {
                return updatorInfo;
            }
        }

        public ServerInfo ServerInfo
        {
            get
            {
                return serverInfo;
            }
        }
    }
}
