/*
 * Holds the changing progress and state of one download behind a single lock, so threads reading
 * it see values that are not half-written while internal setters update them. Every property
 * getter and setter takes the same `_locker`. The Status setter also remembers the previous status
 * and, after releasing the lock, raises the owning downloader's StatusChanged event. Speed is not
 * stored but computed on each read from the received bytes and StartTime. The constructor calls
 * Reset, so a new instance starts in Initialization with cleared times, received bytes and fixed
 * flag.
 */
using System;


namespace WelreZa.Download
{
    /// <summary>
    /// 代表一个可下载的属性集
    /// </summary>
    public class DownloadProperties
    {
        /// <summary>
        /// The owning downloader; here it is used only to raise its StatusChanged event when Status
        /// actually changes.
        /// </summary>
        private IDownloadable _downloader;

        //开始时间
        private DateTime _startTime;
        //结束时间
        private DateTime _endTime;
        //暂停时间
        private int _pauseSecond;
        //下载完成字节数
        private long _recivedBytes;
        //下载总字节数
        private long _totalToRecivedBytes;
        //下载进度百分比
        private double _progressPercentage;

        //上一个使用状态
        private DownloadStatus _lastStatus;
        //当前使用状态
        private DownloadStatus _currentStatus;

        //已校正
        private bool _isFixed;

        /// <summary>
        /// The one lock object guarding every field above, so each property read or write happens
        /// as a whole with respect to the others.
        /// </summary>
        private object _locker = new object();

        public DownloadProperties(IDownloadable downloader)
        {
            _downloader = downloader;
            // Reset gives both statuses the value Initialization and sets both times to
            // DateTime.MinValue before any caller can read them.
            Reset();
        }

        /// <summary>
        /// 上次进行下载的状态
        /// </summary>
        public DownloadStatus LastStatus
        {
            get
            {
                lock (_locker)
                {
                    return _lastStatus;
                }
            }
        }

        /// <summary>
        /// 当前进行下载的状态
        /// </summary>
        public DownloadStatus Status
        {
            get
            {
                lock (_locker)
                {
                    return _currentStatus;
                }
            }
            internal set
            {
                // Assigning the status it already has does nothing: LastStatus keeps its older
                // value and no event fires.
                if (value != _currentStatus)
                {
                    lock (_locker)
                    {
                        // The old status is saved before it is overwritten, so LastStatus always
                        // holds the status that came before the most recent real change.
                        _lastStatus = _currentStatus;
                        _currentStatus = value;
                    }
                    // The event is raised after the lock is released, so the lock is not held
                    // while handlers run.
                    _downloader.Events.StatusChanged();
                }
            }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                lock (_locker)
                {
                    return _startTime;
                }
            }
            internal set
            {
                lock (_locker)
                {
                    _startTime = value;
                }
            }
        }

        /// <summary>
        /// 暂停秒数
        /// </summary>
        public int PauseSecond
        {
            get
            {
                lock (_locker)
                {
                    return _pauseSecond;
                }
            }
            internal set
            {
                lock (_locker)
                {
                    _pauseSecond = value;
                }
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                lock (_locker)
                {
                    return _endTime;
                }
            }
            internal set
            {
                lock (_locker)
                {
                    _endTime = value;
                }
            }
        }

        /// <summary>
        /// 已接收到的字节数
        /// </summary>
        public long BytesRecived
        {
            get
            {
                lock (_locker)
                {
                    return _recivedBytes;
                }
            }
            internal set
            {
                lock (_locker)
                {
                    _recivedBytes = value;
                }
            }
        }

        /// <summary>
        /// 总共需要接收的字节数
        /// </summary>
        public long TotalBytesToRecive
        {
            get
            {
                lock (_locker)
                {
                    return _totalToRecivedBytes;
                }
            }
            internal set
            {
                lock (_locker)
                {
                    _totalToRecivedBytes = value;
                }
            }
        }

        /// <summary>
        /// 进度百分比
        /// </summary>
        public double ProgressPercentage
        {
            get
            {
                lock (_locker)
                {
                    return _progressPercentage;
                }
            }
            internal set
            {
                lock (_locker)
                {
                    _progressPercentage = value;
                }
            }
        }

        /// <summary>
        /// 已下载的速度(KB/秒)
        /// </summary>
        public double Speed
        {
            get
            {
                lock (_locker)
                {
                    // Counts whole elapsed seconds since StartTime, truncated toward zero; for
                    // example, 2.7 seconds after the start gives dx = 2.
                    int dx = (int)((DateTime.Now.Ticks - _startTime.Ticks) / TimeSpan.TicksPerSecond);
                    // In the first second, or if StartTime lies ahead of now, speed reads as 0
                    // instead of dividing by zero.
                    if (dx <= 0)
                        return 0;
                    // Bytes per second divided by 1024 gives KB per second; for example, 204800
                    // bytes with dx = 2 gives 204800 / 2048 = 100.
                    return _recivedBytes * 1.0 / (dx * 1024);
                }
            }
        }

        /// <summary>
        /// 改下载器是否通过了校正
        /// </summary>
        public bool IsFixed
        {
            get
            {
                lock (_locker) return _isFixed;
            }
            internal set
            {
                lock (_locker) _isFixed = value;
            }
        }

        /// <summary>
        /// Clears the status history, the times, the received bytes and the fixed flag under one
        /// lock, so a reader never sees a partly reset state. It writes the fields directly, so no
        /// StatusChanged event fires. Total bytes, pause seconds and progress percentage keep their
        /// values.
        /// </summary>
        internal void Reset()
        {
            lock (_locker)
            {
                _currentStatus = DownloadStatus.Initialization;
                _lastStatus = DownloadStatus.Initialization;
                _startTime = DateTime.MinValue;
                _endTime = DateTime.MinValue;
                _recivedBytes = 0;
                _isFixed = false;
            }
        }

        /// <summary>
        /// 当前是否处于指定的状态
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        internal bool IsStatus(DownloadStatus status)
        {
            lock (_locker)
            {
                return _currentStatus == status;
            }
        }
    }
}
