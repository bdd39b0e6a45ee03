/*
 * Builds one-line log records and batches them for upload. Each LogItem subclass stamps the user
 * key, version and creation time, and its ToString joins fields with "|||". ImageLog, FavouriteLog
 * and InformLog start with the string of another record they build. The static Log class queues
 * items under a lock and, once the queue holds SyncLogSaveAmount or more, schedules Save on its
 * own pool. Save drains the queue, joins records with "$$$", encodes them with CryptHelper and
 * posts them through SaveEncoded.
 */
using WelreZa.UI.Configuration;
using WelreZa.UI.Download;
using WelreZa.UI.Property;
using WelreZa.Utilities;
using WelreZa.Core.Model;
using WelreZa.Core.Thread;
using WelreZa.Core.Thread.Delegates;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Windows.Forms;
using System.IO;
using WelreZa.UI.Extension;

namespace WelreZa.UI.Controllers
{
    /// <summary>
    /// Base of every log record. The constructor fixes Date and Version when the record is created,
    /// while UniqueKey is read from Config each time ToString runs.
    /// </summary>
    public abstract class LogItem
    {
        /// <summary>
        /// 转换为日志字符串
        /// </summary>
        public abstract override string ToString();

        /// <summary>
        /// 用户标识码
        /// </summary>
        public string UniqueKey { get { return Config.UniqueKey; } }
        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 软件版本
        /// </summary>
        public Version Version { get; set; }

        public LogItem()
        {
            this.Date = DateTime.Now;
            this.Version = Config.Version;
        }
    }

    /// <summary>
    /// 操作日志
    /// </summary>
    public sealed class ActionLog : LogItem
    {
        /// <summary>
        /// 操作描述
        /// </summary>
        public string Action { get; set; }

        public ActionLog(string action)
        {
            this.Action = action;
        }

        public override string ToString()
        {
            // Four fields in order: key, version, date, action.
            return string.Format("{0}|||{1}|||{2}|||{3}",
                UniqueKey, Version, Date, Action);
        }
    }

    /// <summary>
    /// 章节日志
    /// </summary>
    public sealed class EpisodeLog : LogItem
    {
        /// <summary>
        /// 章节
        /// </summary>
        public Episode Episode { get; set; }

        public EpisodeLog(Episode episodde)
        {
            this.Episode = episodde;
        }

        public override string ToString()
        {
            string cover = string.Empty;
            string intro = string.Empty;
            
            // Cover URL and introduction are filled only for comics not in Log.LoggedComics.
            // Otherwise those two slots stay empty, but the record keeps all ten fields.
            if (!Log.LoggedComics.Contains(Episode.Comic))
            {
                cover = Episode.Comic.CoverImageUrl.ToString();
                intro = Episode.Comic.Introduction;
            }

            return string.Format(
@"{0}|||{1}|||{2}|||{3}|||{4}|||{5}|||{6}|||{7}|||{8}|||{9}",
                UniqueKey, Version, Date,
                Episode.Comic.Name, Episode.Comic.PageUrl, cover, intro,
                Episode.Name, Episode.Index, Episode.PageUrl);
        }
    }

    /// <summary>
    /// 图片日志
    /// </summary>
    public sealed class ImageLog : LogItem
    {
        /// <summary>
        /// 图片
        /// </summary>
        public WelreZa.Core.Model.Image Image { get; set; }

        public ImageLog(Core.Model.Image image)
        {
            this.Image = image;
        }

        public override string ToString()
        {
            // Reuses the ten-field episode record and appends the image index and URL, giving
            // twelve fields. Key, version and date come from this fresh EpisodeLog, so the date is
            // the time ToString runs, not this ImageLog's own Date.
            EpisodeLog el = new EpisodeLog(Image.Episode);
            return string.Format(
@"{0}|||{1}|||{2}",
                el.ToString(), Image.Index, Image.ImageUrl);
        }
    }

    /// <summary>
    /// 错误日志
    /// </summary>
    public sealed class ErrorLog : LogItem
    {
        /// <summary>
        /// 错误
        /// </summary>
        public Exception Exception { get; set; }

        public ErrorLog(Exception e)
        {
            this.Exception = e;
        }

        public override string ToString()
        {
            // Six fields: key, version, date, then the exception's message, source and stack
            // trace.
            return string.Format(
@"{0}|||{1}|||{2}|||{3}|||{4}|||{5}",
                UniqueKey, Version, Date,
                Exception.Message, Exception.Source, Exception.StackTrace);
        }
    }

    /// <summary>
    /// 收藏日志
    /// </summary>
    public sealed class FavouriteLog : LogItem
    {
        /// <summary>
        /// 漫画
        /// </summary>
        public Comic Comic { get; set; }

        /// <summary>
        /// 是否收藏
        /// </summary>
        public bool IsFavourite { get; set; }

        public FavouriteLog(Comic c)
        {
            this.Comic = c;
            // The favourite state is captured when the record is built, so a later SetFavorite
            // does not change what this record reports.
            this.IsFavourite = c.GetFavorite() == Enum.ComicFavoriteStatus.Favorite;
        }

        public override string ToString()
        {
            string cover = string.Empty;
            string intro = string.Empty;
            
            if (!Log.LoggedComics.Contains(Comic))
            {
                cover = Comic.CoverImageUrl.ToString();
                intro = Comic.Introduction;
            }

            string fav = IsFavourite ? "on" : "off";
            // Nine fields: the four ActionLog fields ending in "set favourite on" or "set
            // favourite off", then name, page URL, cover and introduction. As in ImageLog, the
            // prefix's date is taken at ToString time.
            ActionLog al = new ActionLog("set favourite " + fav);

            return string.Format(
@"{0}|||{1}|||{2}|||{3}|||{4}",
                al.ToString(), Comic.Name, Comic.PageUrl, cover, intro);
        }
    }

    /// <summary>
    /// 提醒日志
    /// </summary>
    public sealed class InformLog : LogItem
    {
        /// <summary>
        /// 漫画
        /// </summary>
        public Comic Comic { get; set; }

        /// <summary>
        /// 是否设置提醒
        /// </summary>
        public bool IsInformed { get; set; }

        public InformLog(Comic c)
        {
            this.Comic = c;
            // False when the comic has no stored property entry.
            this.IsInformed = c.GetInformed();
        }

        public override string ToString()
        {
            string cover = string.Empty;
            string intro = string.Empty;

            if (!Log.LoggedComics.Contains(Comic))
            {
                cover = Comic.CoverImageUrl.ToString();
                intro = Comic.Introduction;
            }

            string fav = IsInformed ? "on" : "off";
            // Same nine-field layout as FavouriteLog, with the action text "set inform on" or "set
            // inform off".
            ActionLog al = new ActionLog("set inform " + fav);

            return string.Format(
@"{0}|||{1}|||{2}|||{3}|||{4}",
                al.ToString(), Comic.Name, Comic.PageUrl, cover, intro);
        }
    }

    /// <summary>
    /// 日志管理类
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// 每次同步到服务器时的日志数
        /// </summary>
        public static int SyncLogSaveAmount = 20;

        /// <summary>
        /// Pool instance private to logging. SaveAll polls its Working flag to wait for scheduled
        /// uploads.
        /// </summary>
        private static MultiThreadPool ThreadPool = new MultiThreadPool();
        /// <summary>
        /// Pending records in arrival order, guarded by locking the queue object itself in Add and
        /// Save.
        /// </summary>
        private static Queue<LogItem> _logs = new Queue<LogItem>();
        /// <summary>
        /// 日志上传速度限制
        /// </summary>
        public const int LogSpeedLimit = 1024 * 15;
        /// <summary>
        /// 日志上传url
        /// </summary>
        public const string LogUrl = "";

        /// <summary>
        /// Each public Add wraps its argument in the matching LogItem subclass and funnels it into
        /// the private Add.
        /// </summary>
        public static void Add(string action)
        {
            Add(new ActionLog(action));
        }

        public static void Add(Episode episode)
        {
            Add(new EpisodeLog(episode));
        }

        public static void Add(Core.Model.Image image)
        {
            Add(new ImageLog(image));
        }

        public static void Add(Exception e)
        {
            Add(new ErrorLog(e));
        }

        public static void Add(Comic c, LogType lt)
        {
            // Only Favourite and Inform produce a record; any other LogType value adds nothing.
            switch (lt)
            {
                case LogType.Favourite:
                    Add(new FavouriteLog(c));
                    break;
                case LogType.Inform:
                    Add(new InformLog(c));
                    break;
            }
        }
        
        private static void Add(LogItem item)
        {
            // The queue is locked here because Save locks it while draining on a worker
            // thread.
            lock (_logs)
                _logs.Enqueue(item);

            // Runs after every enqueue, so with the default 20, each Add made while 20 or more
            // items wait schedules another Save. A Save that runs after an earlier one has drained
            // the queue returns at its count check.
            SyncSave();            
        }

        /// <summary>
        /// 将错误日志加密后保存到本地文件
        /// </summary>
        public static void SaveLocal(Exception e)
        {
            // Bypasses the queue and upload. The encoded record goes to a file in the working
            // directory named from the current time to the second plus ".log".
            ErrorLog item = new ErrorLog(e);
            string data = CryptHelper.Encode(item.ToString());
            string path = Path.Combine(Environment.CurrentDirectory, DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss")) + ".log";
            File.WriteAllText(path, data);
        }

        private static void SyncSave()
        {
            // 如果日志数量达到SyncLogSaveAmount，则上传到服务器
            if (_logs.Count >= SyncLogSaveAmount)
                ThreadPool.QueueWorkItem(() =>
                {
                    try
                    {
                        // Any exception from Save, including a failed post, is swallowed here.
                        // Records that Save already dequeued are not put back.
                        Save();
                    }
                    catch
                    {
                    }
                });
        }

        /// <summary>
        /// 保存
        /// </summary>
        public static void Save()
        {
            // Quick exit on an empty queue. The count is read before taking the lock, and the loop
            // below rechecks it under the lock.
            if (_logs.Count <= 0)
                return;

            // 获取所有日志，并清空
            List<string> logs = new List<string>();
            // Draining inside one lock takes a snapshot. Items that Add enqueues after the lock is
            // released wait for the next Save.
            lock (_logs)
            {
                while (_logs.Count > 0)
                    logs.Add(_logs.Dequeue().ToString());
            }

            // 转换为字符串
            string logstr = string.Join("$$$", logs.ToArray());
            if (string.IsNullOrEmpty(logstr))
                return;

            // 加密
            logstr = CryptHelper.Encode(logstr);
            // Posting happens on the calling thread, which is a logging pool thread when reached
            // through SyncSave.
            SaveEncoded(logstr);
        }

        public static void SaveEncoded(string data)
        {
            // post上传
            string postdata = "v=" + UriHelper.Encode(data);
            // The body is a single form field v holding the payload passed through
            // UriHelper.Encode, converted to bytes with ASCII encoding.
            WebClient client = new WebClient();
            client.Headers["Content-Type"] = "application/x-www-form-urlencoded";
            Stream stream = client.OpenWrite(LogUrl, "post");
            // WriteInLimitSpeed comes from UI.Extension and is given LogSpeedLimit, 1024 × 15 =
            // 15360.
            stream.WriteInLimitSpeed(LogSpeedLimit, Encoding.ASCII.GetBytes(postdata));
            stream.Close();
        }

        /// <summary>
        /// 停止工作线程，并保存所有日志
        /// </summary>
        public static void SaveAll()
        {
            // Polls every 500 ms until the pool stops reporting work, then drains what is left on
            // this thread.
            while (ThreadPool.Working)
                System.Threading.Thread.Sleep(500);

            Save();
        }

        private static void Debug()
        {
            // Appends each pending record as a line to log.txt in the working directory, emptying
            // the queue.
            FileStream fs = new FileStream("log.txt", FileMode.Append);
            StreamWriter sw = new StreamWriter(fs);
            while (_logs.Count > 0)
                sw.WriteLine(_logs.Dequeue().ToString());
            sw.Close();
            fs.Close();
        }

        /// <summary>
        /// Comics whose cover and introduction are left out of Episode, Favourite and Inform
        /// records.
        /// </summary>
        internal static List<Comic> LoggedComics = new List<Comic>();
    }
}
