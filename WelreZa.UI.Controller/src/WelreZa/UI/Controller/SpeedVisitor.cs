/*
 * Turns downloader events into formatted speed text for the UI. Episode events push an episode's
 * speed (0 at start) and reset a comic's speed to 0 once that comic is idle. Image progress
 * triggers a query of client, comic and episode speeds, rate-limited to one every half second. The
 * query results come back through the numeric overloads, which format the text and raise the
 * string events through HostApplication.Invoke.
 */
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using System;
using global::WelreZa.Download;
using global::WelreZa.Download.Extension;

namespace WelreZa.UI.Controller
{
    public sealed class SpeedVisitor : WelreZaloadVisitorBase
    {
        /// <summary>
        /// MinValue means no query has been made yet, so the first image progress event queries at
        /// once.
        /// </summary>
        private DateTime _lastComicSpeedQueryTime = DateTime.MinValue;

        #region Events

        public event Action<string> DownloadClientSpeedChange;

        public event Action<int, string> WelreZaloadSpeedChange;

        public event Action<int, int, string> EpisodeSpeedChange;

        #endregion

        public override void VisitEpisodeDownloader( EpisodeDownloader downloader, DownloaderEventType state )
        {
            // The base visitor handles the event before speed reporting.
            base.VisitEpisodeDownloader( downloader, state );

            switch( state )
            {
                case DownloaderEventType.BeforeStart:
                    // A starting episode shows "0.0 k/s " until progress arrives.
                    OnEpisodeSpeedChange( downloader.Episode, 0 );
                    break;

                case DownloaderEventType.ProgressChange:
                    OnEpisodeSpeedChange( downloader.Episode, downloader.Speed() );
                    break;

                case DownloaderEventType.Stop:
                    // An empty string clears the total speed text.
                    OnDownloadClientSpeedChange( "" );
                    // The comic's speed is reset only when the comic is idle, so a comic that is
                    // still downloading keeps its speed.
                    if( downloader.Episode.Comic.IsIdle() )
                        OnWelreZaloadSpeedChange( downloader.Episode.Comic, 0 );
                    break;

                case DownloaderEventType.Done:
                    if( downloader.Episode.Comic.IsIdle() )
                        OnWelreZaloadSpeedChange( downloader.Episode.Comic, 0 );
                    break;

                case DownloaderEventType.Error:
                    if( downloader.Episode.Comic.IsIdle() )
                        OnWelreZaloadSpeedChange( downloader.Episode.Comic, 0 );
                    break;
            }
        }

        public override void VisitImageDownloader( ImageDownloader downloader, DownloaderEventType type )
        {
            base.VisitImageDownloader( downloader, type );

            if( type == DownloaderEventType.ProgressChange )
                StatisticSpeed( downloader );
        }

        private void StatisticSpeed( ImageDownloader item )
        {
            // Progress from a parent for which IsFixed is true never triggers a query.
            if( item.Parent.IsFixed() )
                return;

            // 5,000,000 ticks is 0.5 s, since one tick is 100 ns. If the last query was at t = 0
            // s, an event at 0.3 s gives 3,000,000 ticks and returns; an event at 0.6 s queries.
            if( _lastComicSpeedQueryTime != DateTime.MinValue )
                if( ( DateTime.Now - _lastComicSpeedQueryTime ).Ticks <= 5000000 )
                    return;

            // The time is stamped before the query, so the half-second limit applies whatever the
            // query returns.
            _lastComicSpeedQueryTime = DateTime.Now;

            // Each method group binds to the overload whose parameters match the callback type
            // QueryComicSpeed expects.
            Client.QueryComicSpeed(
                OnDownloadClientSpeedChange,
                OnWelreZaloadSpeedChange,
                OnEpisodeSpeedChange );
        }

        private void OnDownloadClientSpeedChange( double speed )
        {
            // Format "###0.0" keeps one decimal: 1234.56 gives "1234.6" and 0 gives "0.0".
            var speedInfo = string.Format( "下载总速度：{0} k/s", speed.ToString( "###0.0" ) );
            OnDownloadClientSpeedChange( speedInfo );
        }

        private void OnDownloadClientSpeedChange( string info )
        {
            if( DownloadClientSpeedChange == null )
                return;

            // The handler is checked again inside the callback because it may be removed before
            // the marshalled call runs.
            HostApplication.Invoke( () =>
            {
                if( DownloadClientSpeedChange == null )
                    return;

                DownloadClientSpeedChange( info );
            } );
        }

        private void OnWelreZaloadSpeedChange( Comic comic, double speed )
        {
            // The speed is stored on the comic even when the comic has no index and no event is
            // raised.
            comic.SetSpeed( speed );

            var item = Getter.GetComicIndexInfo( comic );
            // Item1 false means no index was found, so no event is raised.
            if( !item.Item1 )
                return;

            var speedInfo = string.Format( "{0} k/s ", speed.ToString( "###0.0" ) );
            OnWelreZaloadSpeedChange( item.Item2, speedInfo );
        }

        private void OnWelreZaloadSpeedChange( int comicIndex, string speedInfo )
        {
            if( WelreZaloadSpeedChange == null )
                return;

            HostApplication.Invoke( () =>
            {
                if( WelreZaloadSpeedChange == null )
                    return;

                WelreZaloadSpeedChange( comicIndex, speedInfo );
            } );
        }

        private void OnEpisodeSpeedChange( int comicIndex, int episodeIndex, string speedInfo )
        {
            if( EpisodeSpeedChange == null )
                return;

            HostApplication.Invoke( () =>
            {
                if( EpisodeSpeedChange == null )
                    return;

                EpisodeSpeedChange( comicIndex, episodeIndex, speedInfo );
            } );
        }

        private void OnEpisodeSpeedChange( Episode episode, double speed )
        {
            // Item2 and Item3 hold the comic index and episode index that identify the row.
            var item = Getter.GetEpisodeIndexInfo( episode );
            if( !item.Item1 )
                return;

            var speedInfo = string.Format( "{0} k/s ", speed.ToString( "###0.0" ) );
            OnEpisodeSpeedChange( item.Item2, item.Item3, speedInfo );
        }
    }
}
