/*
 * Holds one shared manager whose static properties return two Thrift client objects, each kept in
 * a WelreZa.Utilities.Lazy field and read through its Value property.
 */
using WelreZa.Controller.Communication.Thrift;
using WelreZa.UI.New.Controller.Interface;
using WelreZa.Utilities;
using System;

namespace WelreZa.Controller.Manager
{
    public class ThriftClientManager : IManager
    {
        public static ThriftClientManager Instance = new ThriftClientManager();

        private readonly WelreZa.Utilities.Lazy<QxCommonThriftClient> _qxCommonThriftClient = new WelreZa.Utilities.Lazy<QxCommonThriftClient>();
        private readonly WelreZa.Utilities.Lazy<ComicVoteThriftClient> _comicVoteThriftClient = new WelreZa.Utilities.Lazy<ComicVoteThriftClient>();

        public static QxCommonThriftClient QxCommonThriftClient
        {
            get { return Instance._qxCommonThriftClient.Value; }
        }

        public static ComicVoteThriftClient ComicVoteThriftClient
        {
            get { return Instance._comicVoteThriftClient.Value; }
        }

        /// <summary>
        /// Private, so the static Instance field is the only object, and both static properties
        /// read their clients through it.
        /// </summary>
        private ThriftClientManager() {}
        public void Init(Action<string> progress)
        {

        }
    }
}
