using System;
using System.IO;
using IxbeVo.Api.Thrift.Logger;
using Newtonsoft.Json;

namespace WelreZa.Stubs.Servers
{
    /// <summary>
    /// The log service: one line per log in logs.txt (time, kind, the log as JSON); a search that
    /// found comics also gives its key to the names the common service completes from.
    /// </summary>
    public class LogServer : LogReceiveService.Iface
    {
        private readonly string _path;
        private readonly Store<Catalogue> _store;

        public LogServer(string folder, Store<Catalogue> store)
        {
            _path = Path.Combine(folder, "logs.txt");
            _store = store;
        }

        public void ReceiveStartupLog(StartupLog log) { Keep("Startup", log); }
        public void ReceiveStatusLog(StatusLog log) { Keep("Status", log); }
        public void ReceiveBrowseLog(BrowseLog log) { Keep("Browse", log); }
        public void ReceiveCollectLog(CollectLog log) { Keep("Collect", log); }
        public void ReceiveEpisodeDownLog(EpisodeDownLog log) { Keep("EpisodeDown", log); }
        public void ReceiveWelreZaLog(WelreZaLog log) { Keep("WelreZa", log); }
        public void ReceiveErrorLog(ErrorLog log) { Keep("Error", log); }

        public void ReceiveSearchLog(SearchLog log)
        {
            Keep("Search", log);
            if (log.ResultCount <= 0) return;
            lock (_store)
            {
                _store.Data.Names.Add(log.SearchKey);
                _store.Save();
            }
        }

        private void Keep(string kind, object log)
        {
            lock (this) File.AppendAllText(_path, DateTime.Now.ToString("s") + " " + kind + " " + JsonConvert.SerializeObject(log) + Environment.NewLine);
        }
    }
}
