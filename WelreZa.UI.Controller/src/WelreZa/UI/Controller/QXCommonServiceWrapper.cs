/*
 * Thrift client wrapper for the common API: host and port come from Config, NewClient builds the
 * client on the protocol the base class supplies, and each call runs through the base's
 * ThreadSafeProcess. GetAutoComplete runs on the thread pool and reports through a callback, while
 * GetCategory blocks the caller. Both swallow exceptions and fall back to an empty list or an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using IxbeVo.Api.Thrift.CommonService;
using WelreZa.Configuration;
using WelreZa.Configuration.ThriftWrapper;
using Thrift.Protocol;

namespace WelreZa.UI.Controller
{
    public class QXCommonServiceWrapper : ServiceWrapperBase<QXCommonService.Client>
    {
        /// <summary>
        /// Read once when the wrapper is built, so later changes to Config do not reach this
        /// instance.
        /// </summary>
        private string _Ip = Config.CommonApiHost;

        private int _port = Config.CommonApiPort;

        protected override string Ip
        {
            get { return _Ip; }
        }

        protected override int Port
        {
            get { return _port; }
        }

        protected override QXCommonService.Client NewClient(TProtocol p)
        {
            return new QXCommonService.Client(p);
        }

        /// <summary>
        /// done is invoked on a pool thread, not the caller's; if the call throws, it receives the
        /// empty list created here.
        /// </summary>
        public void GetAutoComplete(string keyword, int count, Action<List<string>> done)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                var list = new List<string>();
                try
                {
                    ThreadSafeProcess(client => { list = client.GetAutoComplete(keyword, count); });
                }
                catch
                {
                }
                if (done != null)
                    done(list);
            });
        }

        /// <summary>
        /// Blocks until the call returns; any exception yields an empty string.
        /// </summary>
        public string GetCategory(int comicIndex)
        {
            var category = string.Empty;
            try
            {
                ThreadSafeProcess(client => { category = client.GetCategory(comicIndex); });
            }
            catch (Exception)
            {
            }
            return category;
        }
    }
}
