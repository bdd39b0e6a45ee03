using System;
using System.Collections.Generic;
using IxbeVo.Api.Thrift.CommonService;
using IxbeVo.Communication;
using WelreZa.Configuration;
using Thrift.Protocol;

namespace WelreZa.Controller.Communication.Thrift
{
    /// <summary>
    /// Client of the common service at the configured host and port; failed calls give empty
    /// results instead of exceptions.
    /// </summary>
    public class QxCommonThriftClient : ThriftClientBase<QXCommonService.Client>
    {
        protected override string Ip
        {
            get { return Config.CommonApiHost; }
        }

        protected override int Port
        {
            get { return Config.CommonApiPort; }
        }

        protected override QXCommonService.Client NewClient(TProtocol p)
        {
            return new QXCommonService.Client(p);
        }

        /// <summary>
        /// done runs on a pool thread, with an empty list when the call failed.
        /// </summary>
        public void GetAutoComplete(string keyword, int count, Action<List<string>> done)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                var list = new List<string>();
                Query(client => { list = client.GetAutoComplete(keyword, count); });
                if (done != null)
                    done(list);
            });
        }

        /// <summary>
        /// Blocks the caller until the remote call returns; gives an empty string on any failure.
        /// </summary>
        public string GetCategory(int comicIndex)
        {
            var category = string.Empty;
            Query(client => { category = client.GetCategory(comicIndex); });
            return category;
        }

        public void ReportComicError(int userId, int comicIndex)
        {
            QueryAsync(client => client.ReportComicError(userId, comicIndex));
        }
    }
}
