using System;
using WelreZa.Core.Thread;

namespace WelreZa.Core.Interfaces
{
	/// <summary>
	/// 下载接口
	/// </summary>
	public interface IDownloadable
	{

		/// <summary>
		/// 下载成功事件
		/// </summary>
		event Action<IDownloadable> DoneEvent;

		/// <summary>
		/// Uses the library's own two-argument Action delegate to report the failed item and its
		/// exception.
		/// </summary>
		event WelreZa.Core.Thread.Delegates.Action<IDownloadable, Exception> ErrorEvent;

		/// <summary>
		/// 开始下载事件
		/// </summary>
		event Action<IDownloadable> StartEvent;

		/// <summary>
		/// 暂停下载事件
		/// </summary>
		event Action<IDownloadable> PauseEvent;

		/// <summary>
		/// 继续下载事件
		/// </summary>
		event Action<IDownloadable> ResumeEvent;

		/// <summary>
		/// 停止下载事件
		/// </summary>
		event Action<IDownloadable> StopEvent;

		/// <summary>
		/// 下载状态改变事件
		/// </summary>
		event Action<IDownloadable> ProgressChangeEvent;

		/// <summary>
		/// 数值改变事件
		/// </summary>
		event Action<IDownloadable> ChangeEvent;


		/// <summary>
		/// Status and LastStatus together let handlers see the transition, e.g. Downloading to
		/// Paused.
		/// </summary>
		event Action<IDownloadable> StatusChangeEvent;

		/// <summary>
		/// 下载目录
		/// </summary>
		/// <value>The save folder.</value>
		string SaveFolder { get; }

		/// <summary>
		/// 下载链接地址
		/// </summary>
		/// <value>The source URL.</value>
		Uri SourceUrl { get; }

		/// <summary>
		/// 下载速度
		/// </summary>
		/// <value>The speed.</value>
		double Speed { get; }

		/// <summary>
		/// 开始时间
		/// </summary>
		/// <value>The start time.</value>
		DateTime StartTime { get; }

		/// <summary>
		/// 结束时间
		/// </summary>
		/// <value>The done time.</value>
		DateTime DoneTime { get; }

		/// <summary>
		/// 总大小
		/// </summary>
		/// <value>The total space usage.</value>
		double TotalSpaceUsage { get; }

		/// <summary>
		/// 已下载大小
		/// </summary>
		/// <value>The downloaded space usage.</value>
		double DownloadedSpaceUsage { get; }

		//
		// 摘要:
		//     下载状态
		DownloadStatus Status { get; }

		//
		// 摘要:
		//     上次状态
		DownloadStatus LastStatus { get; }

		//
		// 摘要:
		//     开始
		void DownloadStart();

		//
		// 摘要:
		//     暂停
		void DownloadPause();

		//
		// 摘要:
		//     继续
		void DownloadResume();

		//
		// 摘要:
		//     停止
		void DownloadStop();
	}
}
