/*
 * Declares the WCF contract through which the application drives the comic reader: it resets the
 * comic index, tells the reader to refresh an image or an episode, pushes star counts and asks
 * which episode is current, plus a serializable enum of episode status values.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Windows.Forms;
using IxbeVo.IO;
using WelreZa.Configuration;
using WelreZa.Core.Controls;
using WelreZa.Core.Extension;
using WelreZa.UI.Controller;
using WelreZa.UI.Core.Controls;
using WelreZa.UI.Core.Controls.Events;
using IO = System.IO;

namespace IxbeVo.Channel
{
    [DataContract]
    public enum EpisodeStatus { 
        [EnumMember]
        Start,

        [EnumMember]
        Clear,

        [EnumMember]
        Done
    }

    [ServiceContract(Namespace = "IxbeVo.Chanel")]
    public interface IComicReaderChannel
    {
        // 重设漫画索引
        [OperationContract]
        void ResetComicIndex(int comicIndex);

        // 通知阅读器刷新图片
        [OperationContract]
        void RefreshImage(int comicIndex, int episodeIndex, int imageIndex);

        // 通知阅读器刷新章节
        [OperationContract]
        void RefreshEpisode(EpisodeDownloadInfo info);

        /// <summary>
        /// Pushes a new star count for the given comic to the reader.
        /// </summary>
        [OperationContract]
        void ResetComicStarCount(int comicIndex, int count);

        /// <summary>
        /// Request-reply call: the caller waits until the reader answers with the episode it shows.
        /// </summary>
        [OperationContract]
        int GetCurrentEpisodeIndex(int comicIndex);

    }
}
