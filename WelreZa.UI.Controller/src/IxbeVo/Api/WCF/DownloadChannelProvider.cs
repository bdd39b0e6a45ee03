/*
 * A bag of public delegate fields for comic reading, scoring, episode download and reader docking.
 * A host assigns each field, and invoking one left unassigned throws NullReferenceException.
 */
using System;
using IxbeVo.Communication;
using System.ServiceModel;

namespace IxbeVo.Api.WCF
{
    public class DownloadChannelProvider 
    {
        #region pure virtual function

        public Func<Int32, Int32,ComicReadInfo> FetchComicReadInfo;

        public System.Func<Int32, String> GetComicScore;

        public System.Func<Int32, Int32> GetComicScoreStarCount;

        public Action<Int32,Int32> DownloadEpisode;

        public Action<Int32,Int32,Int32,Int32> SendComicReadInfo;

        public Action<Int32,Int32> SendComicScoreStarCount;

        public Action<IntPtr> DockReader;

        public Action Show;

        #endregion
    }
}
