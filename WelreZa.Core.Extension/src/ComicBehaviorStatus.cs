/*
 * Immutable value bundling an integer id with a download status and a task status, set only by the
 * constructor and read through getters.
 */
using WelreZa.Configuration.Enum;

namespace WelreZa.Core.Extension
{
    public struct ComicBehaviorStatus
    {
        readonly int _uuid;
        readonly DownloadStatus _downloadStatus;
        readonly TaskStatus _taskStatus;

        public int UUID
        {
            get { return _uuid; }
        }

        public DownloadStatus DownloadStatus
        {
            get { return _downloadStatus; }
        }

        public TaskStatus TaskStatus
        {
            get { return _taskStatus; }
        }

        /// <summary>
        /// default(ComicBehaviorStatus) skips this constructor, leaving 0 and each enum's default.
        /// </summary>
        public ComicBehaviorStatus(int uuid,DownloadStatus downloadStatus,TaskStatus taskStatus)
        {
            _uuid=uuid;
            _downloadStatus=downloadStatus;
            _taskStatus=taskStatus;
        }
    }
}
