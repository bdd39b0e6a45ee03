/*
 * Drives update discovery against the update server. The constructor copies the server address
 * into Config and builds one UpdateServiceWrapper, and each Query method asks the server about the
 * updater, the main application or the site packs. A query that finds something builds the
 * matching update group from the server's reply and returns true, and callers read that group
 * through the properties. A failed call passes the exception message to the error callback and
 * returns false, and a reply with no new version or an empty list also returns false.
 */
using System;
using System.Collections.Generic;

namespace WelreZa.Updator.New
{
    using IxbeVo.Api.Thrift.Updator;
    public sealed class UpdateClient
    {
        private LocalInfo _localInfo;
        private UpdateServiceWrapper client;
        private ApplicationUpdateGroup _applicationUpdateGroup;
        private UpdatorUpdateGroup _updatorUpdateGroup;
        private SitePackUpdateGroup _sitePackUpdateGroup;
        /// <summary>
        /// Holds the last server replies across calls. Both site pack queries share one list, so
        /// each overwrites what the other stored.
        /// </summary>
        private FileUpdateResult updatorUpdateResult;
        private FileUpdateResult applicationUpdateResult;
        private List<SitePackInfoResult> sitePackInfoResult;

        public UpdateClient(LocalInfo localInfo)
        {
            _localInfo = localInfo;
            // Must happen before the wrapper is constructed, because ServiceWrapperBase reads
            // Config.IP and Config.Port in its constructor to build the socket.
            Config.IP = this.LocalInfo.ServerInfo.IP;
            Config.Port = this.LocalInfo.ServerInfo.Port;
            client = new UpdateServiceWrapper();
        }

        public LocalInfo LocalInfo
        {
            get { return _localInfo; }
        }

        /// <summary>
        /// Null until QueryApplicationUpdator returns true, and a later query that finds no update
        /// does not clear it; the updater group behaves the same way.
        /// </summary>
        public ApplicationUpdateGroup ApplicationUpdateGroup
        {
            get { return _applicationUpdateGroup; }
        }

        public UpdatorUpdateGroup UpdatorUpdateGroup
        {
            get { return _updatorUpdateGroup; }
        }

        public SitePackUpdateGroup SitePackUpdateGroup
        {
            get { return _sitePackUpdateGroup; }
        }

        /// <summary>
        /// 查询更新升级程序
        /// </summary>
        ///执行前提：
        ///1.用户设置直接进入查询更新模式，或者WPF程序断网，通知自监更新模式 
        public bool QueryUpdatorUpdator(Action<string> error)
        {
            try
            {
                updatorUpdateResult = client.IsUpdatorLatest(_localInfo.UpdatorInfo.Version);
            }
            catch(Exception ex)
            {
                // The error callback must not be null: if it is, a failed call throws
                // NullReferenceException from inside this catch.
                error.Invoke(ex.Message);
                return false;
            }
            // Both a null reply and HasNewVersion false mean no update, and any earlier group
            // stays as it was.
            if (updatorUpdateResult == null || updatorUpdateResult.HasNewVersion == false)
            {
                return false;
            }
            // The group gets both process ids and the application path along with the reply.
            _updatorUpdateGroup = new UpdatorUpdateGroup(updatorUpdateResult, _localInfo.UpdatorInfo.PID, _localInfo.ApplicationInfo.PID, _localInfo.ApplicationInfo.Path);
            return true;
        }

        /// <summary>
        /// 查询更新主程序
        /// </summary>
        ///执行前提：
        ///1.升级程序在不需要更新的情况下，需要马上查询主程序是否有可更新的
        ///2.升级程序更新完成，需要再次查询主程序是否有可更新的 
        public bool QueryApplicationUpdator(Action<string> error)
        {
            try
            {
                applicationUpdateResult = client.IsMainLatest(_localInfo.ApplicationInfo.Version, _localInfo.ApplicationInfo.DOTNETVersion);
            }
            catch (Exception ex)
            {
                error.Invoke(ex.Message);
                return false;
            }
            if (applicationUpdateResult == null || applicationUpdateResult.HasNewVersion == false)
            {
                return false;
            }
            _applicationUpdateGroup = new ApplicationUpdateGroup(applicationUpdateResult, _localInfo.ApplicationInfo.PID, _localInfo.ApplicationInfo.Path);
            return true;
        }

        /// <summary>
        /// 查询网站包是否可以更新，或者可以添加
        /// </summary>
        public bool QuerySitePackUpdate(List<SiteHash> sitePackHashes, Action<string> error)
        {
            // Cleared first so that a failed or empty query leaves SitePackUpdateGroup null
            // instead of showing an earlier result.
            sitePackInfoResult = null;
            _sitePackUpdateGroup = null;
            try
            {
                sitePackInfoResult = client.GetSitePackUpdateInfos(sitePackHashes, _localInfo.ApplicationInfo.Version, _localInfo.ApplicationInfo.DOTNETVersion);
            }
            catch (Exception ex)
            {
                error.Invoke(ex.Message);
                return false;
            }

            // An empty list counts as nothing to update, the same as a null reply.
            if (sitePackInfoResult == null || sitePackInfoResult.Count == 0)
            {
                return false;
            }
            _sitePackUpdateGroup = new SitePackUpdateGroup(sitePackInfoResult);
            return true;
        }

        /// <summary>
        /// 查询网站包是否可以更新，或者可以添加,与上面的区别是，上面返回的是既可能是更新的，也可能是添加的，本函数是返回新添加的
        /// </summary>
        public bool QueryNewSitePack(List<SiteHash> sitePackHashes, Action<string> error)
        {
            // Same flow as QuerySitePackUpdate but calls GetNewSitePackInfos; since both write the
            // same fields, the group reflects whichever query ran last.
            sitePackInfoResult = null;
            _sitePackUpdateGroup = null;
            try
            {
                sitePackInfoResult = client.GetNewSitePackInfos(sitePackHashes, _localInfo.ApplicationInfo.Version, _localInfo.ApplicationInfo.DOTNETVersion);
            }
            catch (Exception ex)
            {
                error.Invoke(ex.Message);
                return false;
            }

            if (sitePackInfoResult == null || sitePackInfoResult.Count == 0)
            {
                return false;
            }
            _sitePackUpdateGroup = new SitePackUpdateGroup(sitePackInfoResult);
            return true;
        }
    }
}
