/*
 * WCF contract the reader calls back into, under the same namespace string as IComicReaderChannel:
 * it fetches read info, score text and star counts, reports its reading position and star count,
 * asks for an episode download, hands over its window handle and asks to be shown.
 */
using System;
using System.ServiceModel;
using WelreZa.UI.Core.Controls;
using WelreZa.UI.Core.Controls.Events;
using IO = System.IO;

namespace IxbeVo.Channel
{
    [ServiceContract(Namespace = "IxbeVo.Chanel")]
    public interface IWelreZaChannel
    {
        // 寻求阅读的漫画信息
        [OperationContract]
        ComicReadInfo FetchComicReadInfo(int comicIndex);

        // 发送漫画阅读信息信息
        [OperationContract]
        void SendComicReadInfo(int comicIndex, int episodeIndex, int imageIndex);

        // 下载话
        [OperationContract]
        void DownloadEpisode(int comicIndex, int episodeIndex);

        // 获取漫画评分
        [OperationContract]
        string GetComicScore(int comicIndex);

        // 获取星星数量
        [OperationContract]
        int GetComicScoreStarCount(int comicIndex);

        // 发送星星数量
        [OperationContract]
        void SendComicScoreStarCount(int comicIndex, int count);

        /// <summary>
        /// A window handle only means something on the same machine, so both ends must run there.
        /// </summary>
        [OperationContract]
        void DockReader(IntPtr reader);

        [OperationContract]
        void Show();
    }
}
