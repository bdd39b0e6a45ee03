/*
 * Wraps the Thrift UpdateService client so that each remote update query runs through the base
 * class's ThreadSafeProcess, with the server address taken from Config. Each query method clears
 * its own result field, assigns the client's answer to it inside the callback, and then returns
 * that field.
 */
using System.Collections.Generic;
using IxbeVo.Api.Thrift.Updator;
using Thrift.Protocol;
using IxbeVo.Api.Thrift.Client;

namespace WelreZa.Updator.New
{
    public class UpdateServiceWrapper:ServiceWrapperBase<UpdateService.Client>
    {
        /// <summary>
        /// Ip and Port read Config on every access, so they reflect whichever ServerInfo was
        /// constructed last.
        /// </summary>
        protected override string Ip
        {
            get { return Config.IP; }
        }

        protected override int Port
        {
            get { return Config.Port; }
        }

        /// <summary>
        /// The base class supplies the protocol; this override only binds it to the update
        /// service's client type.
        /// </summary>
        protected override UpdateService.Client NewClient(TProtocol p)
        {
            return new UpdateService.Client(p);
        }

        private FileUpdateResult updatorUpdateResult;
        public FileUpdateResult IsUpdatorLatest(string localVersion)
        {
            // Cleared first so that if the callback never assigns it, null comes back rather than
            // an earlier call's answer.
            updatorUpdateResult = null;
            ThreadSafeProcess((client) =>
            {
                updatorUpdateResult = client.IsUpdatorLatest(localVersion);
            });
            return updatorUpdateResult;
        }

        private FileUpdateResult mainUpdateResult;
        public FileUpdateResult IsMainLatest(string localVersion, string dotnetVersion)
        {
            mainUpdateResult = null;
            ThreadSafeProcess((client) =>
            {
                mainUpdateResult = client.IsMainLatest(localVersion, dotnetVersion);
            });
            return mainUpdateResult;
        }

        private List<SitePackInfoResult> sitePackUpdateInfos;
        /// <summary>
        /// The local site pack hashes go to the server along with both version strings, which
        /// decide what the server reports as needing an update.
        /// </summary>
        public List<SitePackInfoResult> GetSitePackUpdateInfos(List<SiteHash> sitePackHashes, string localVersion, string dotnetVersion)
        {
            sitePackUpdateInfos = null;
            ThreadSafeProcess((client) =>
            {
                sitePackUpdateInfos = client.GetSitePackUpdateInfos(sitePackHashes, localVersion, dotnetVersion);
            });
            return sitePackUpdateInfos;
        }

        private List<SitePackInfoResult> newSitePackUpdateInfos;
        public List<SitePackInfoResult> GetNewSitePackInfos(List<SiteHash> sitePackHashes, string localVersion, string dotnetVersion)
        {
            newSitePackUpdateInfos = null;
            ThreadSafeProcess((client) =>
            {
                newSitePackUpdateInfos = client.GetNewSitePackInfos(sitePackHashes, localVersion, dotnetVersion);
            });
            return newSitePackUpdateInfos;
        }

    }
}
