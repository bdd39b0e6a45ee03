using System;
using WelreZa.Controller.Communication.WCF;

namespace WelreZa.Controller.Manager
{
    /// <summary>
    /// Opens the program's channels to its other processes and holds its clients of theirs.
    /// </summary>
    public sealed class WCFCommunicationManager
    {
        public static readonly WCFCommunicationManager Instance = new WCFCommunicationManager();

        private static readonly ReaderChannelClient _readerChannelClient = new ReaderChannelClient();
        private static readonly UpdatorChannelClient _updateChannelClient = new UpdatorChannelClient();
        private ApplicationChannelService _applicationChannelService;
        private DownloadChannelService _downloadChannelService;

        private WCFCommunicationManager()
        {
        }

        public static ReaderChannelClient ReaderChannelClient
        {
            get { return _readerChannelClient; }
        }

        public static UpdatorChannelClient UpdateChannelClient
        {
            get { return _updateChannelClient; }
        }

        /// <summary>
        /// Opens the application service: the updator and a second start of the program reach this
        /// one through it.
        /// </summary>
        public void Open()
        {
            _applicationChannelService = new ApplicationChannelService();
            _applicationChannelService.Open();
            // The reader reaches the comics through this one.
            _downloadChannelService = new DownloadChannelService();
            _downloadChannelService.Open();
        }

        /// <summary>
        /// Closes the services and the reader, then calls completed.
        /// </summary>
        public void Close(Action completed)
        {
            _readerChannelClient.ReaderProcess.Close();
            if (_applicationChannelService != null)
            {
                _applicationChannelService.Close();
                _applicationChannelService = null;
            }
            if (_downloadChannelService != null)
            {
                _downloadChannelService.Close();
                _downloadChannelService = null;
            }
            if (completed != null) completed();
        }
    }
}
