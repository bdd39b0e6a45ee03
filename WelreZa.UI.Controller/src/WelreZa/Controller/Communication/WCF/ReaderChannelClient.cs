/*
 * Drives a separate reader process from the controller: ReaderChannelClient owns a ReaderProcess
 * and talks to it over the named-pipe WCF endpoint given by Url. ResetComicIndexAsync is the entry
 * point: it launches the process with the comic's details on its command line and asks for the
 * comic index reset through a callback given to Start. The other calls do nothing, or yield -1,
 * while the process isn't started.
 */
using System;
using System.Globalization;
using IxbeVo.Communication;
using IxbeVo.Api.WCF;
using WelreZa.Controller.Communication.SubProcess;
using WelreZa.Configuration;
using WelreZa.Utilities;
using Config = WelreZa.Configuration.Config;

namespace WelreZa.Controller.Communication.WCF
{
    /// <summary>
    /// 阅读器进程WCF客户端
    /// </summary>
    public class ReaderChannelClient : WCFClientBase<IReaderChannel>
    {
        /// <summary>
        /// 进程类
        /// </summary>
        private readonly ReaderProcess _readerProcess = new ReaderProcess();

        /// <summary>
        /// WCF地址
        /// </summary>
        protected override String Url
        {
            // A net.pipe address on localhost, so the reader service must run on the same machine
            // and listen at this exact path.
            get { return "net.pipe://localhost/ixbevo.channel.reader"; }
        }

        /// <summary>
        /// 进程类
        /// </summary>
        public ReaderProcess ReaderProcess
        {
            get { return _readerProcess; }
        }

        /// <summary>
        /// 当前阅读漫画索引
        /// </summary>
        public Int32 CurrentReadComicIndex
        {
            // Set only by ResetComicIndexAsync, before it starts the reader process.
            get;
            private set;
        }

        /// <summary>
        /// 获取当前阅读章节索引
        /// </summary>
        /// <param name="comicIndex">漫画索引</param>
        /// <returns></returns>
        public Int32 GetCurrentEpisodeIndex(Int32 comicIndex)
        {
            // -1 is returned when the reader isn't started, and also if the query callback never
            // assigns a value.
            Int32 episodeIndex = -1;
            if (!_readerProcess.IsStarted)
            {
                return episodeIndex;
            }
            Query(client =>
            {
                episodeIndex = client.GetCurrentEpisodeIndex(comicIndex);
            });
            return episodeIndex;

        }

        /// <summary>
        /// 异步重置漫画目录
        /// </summary>
        /// <param name="comicIndex"></param>
        public void ResetComicIndexAsync(Int32 comicIndex, Int32 SectionId, String comicName)
        {
            CurrentReadComicIndex = comicIndex;

            // Example: comicIndex 12 and SectionId 3 give "12 3 " followed by the Base64 name and
            // the Base64 reader folder. Encoding them keeps any spaces inside them from adding
            // fields to this space-separated command.
            var command =
                String.Format(
                    "{0} {1} {2} {3}", 
                    comicIndex.ToString(CultureInfo.InvariantCulture), 
                    SectionId, 
                    comicName.ToBase64(),
                    Config.ReaderFolder.ToBase64());
            // The reset request isn't sent here but handed to Start as a callback, so the timing
            // of the query is left to ReaderProcess.
            _readerProcess.Start(command,
                () => QueryAsync(channel => channel.ResetComicIndex(comicIndex, SectionId)));
        }

        /// <summary>
        /// 异步刷新章节
        /// </summary>
        /// <param name="info"></param>
        public void RefreshEpisodeAsync(EpisodeDownloadInfo info)
        {
            // While the reader isn't started, the refresh is dropped rather than queued, and
            // nothing resends it later.
            if (!_readerProcess.IsStarted)
            {
                return;
            }
            QueryAsync(channel => channel.RefreshEpisode(info));

        }

        /// <summary>
        /// 异步刷新图片
        /// </summary>
        /// <param name="comicIndex"></param>
        /// <param name="episodeIndex"></param>
        /// <param name="imageIndex"></param>
        public void RefreshImageAsync(Int32 comicIndex, Int32 episodeIndex, Int32 imageIndex)
        {
            if (!_readerProcess.IsStarted)
            {
                return;
            }
            QueryAsync(channel => channel.RefreshImage(comicIndex, episodeIndex, imageIndex));

        }

        /// <summary>
        /// 异步重置漫画星级
        /// </summary>
        /// <param name="comicIndex"></param>
        /// <param name="count"></param>
        public void ResetComicStarCountAsync(Int32 comicIndex, Int32 count)
        {
            // As with the refresh calls, a star count change made while the reader isn't started
            // is lost.
            if (!_readerProcess.IsStarted)
            {
                return;
            }
            QueryAsync(channel => channel.ResetComicStarCount(comicIndex, count));

        }



    }
}
