using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreZa.Configuration.Enum
{
	/// <summary>
	/// 下载状态
	/// </summary>
	public enum DownloadStatus
	{
		/// <summary>
		/// 尚未开始
		/// </summary>
		NotStarted = 0,
		/// <summary>
		/// 开始下载
		/// </summary>
		Starting,
		/// <summary>
		/// 正在下载
		/// </summary>
		Downloading,
		/// <summary>
		/// 正在停止下载
		/// </summary>
		Stopping,
		/// <summary>
		/// 已经停止
		/// </summary>
		Stopped,
		/// <summary>
		/// 下载出错
		/// </summary>
		Error,
		/// <summary>
		/// 正在取消下载
		/// </summary>
		Canceling,
		/// <summary>
		/// 已经结束
		/// </summary>
		Done,
		/// <summary>
		/// 已经删除
		/// </summary>
		Delete,

		// The names other parts use for the values above; the numbers are persisted.
		None = NotStarted, Unknow = NotStarted, Initial = NotStarted, NoneDown = NotStarted, Undetermined = NotStarted,
		Waiting = Starting, Waitting = Starting,
		Running = Downloading, Download = Downloading,
		Pausing = Stopping,
		Paused = Stopped, Stop = Stopped, Suspended = Stopped,
		Exception = Error, OnError = Error, Unexceptional = Error, ImageListError = Error, ServerError = Error,
		Deleting = Canceling,
		Finish = Done, Completed = Done, Complete = Done, Downloaded = Done, Count = Done,
		Deleted = Delete,
		// Names that are only tested for and mean none of the values above.
		BFE = 9, Finishing, NotDone, HalfCompleted
	}

	public static class DownloadStatusExtension
	{
		private static readonly Dictionary<string, DownloadStatus> Dict = new Dictionary<string, DownloadStatus>(8)
		{
			{ "NotStarted", DownloadStatus.NotStarted },
			{ "Starting", DownloadStatus.Starting },
			{ "Downloading", DownloadStatus.Downloading },
			{ "Stopping" ,DownloadStatus.Stopping },
			{ "Stopped", DownloadStatus.Stopped },
			{ "Error", DownloadStatus.Error },
			{ "Canceling", DownloadStatus.Canceling },
			{ "Done", DownloadStatus.Done },
		};

		/// <summary>
		/// 将一个字符串转换成DownloadStatus, 当转换失败则抛出异常
		/// </summary>
		/// <param name="key">需要转换的字符串</param>
		/// <returns>返回转换后的DownloadStatus对象</returns>
		public static DownloadStatus ToDownloadStatus(this string key)
		{
			// Matching is case-sensitive with the default string comparer, so "done" fails while
			// "Done" succeeds. A null key makes ContainsKey throw ArgumentNullException before
			// this method's own exception is reached.
			if (Dict.ContainsKey(key)) return Dict[key];
			throw new ArgumentException(string.Format("试图将字符串{0}转换成DownloadStatus失败!", key), "key");
		}

		/// <summary>
		/// 扩展方法, 判断当前DownloadStatus与给定的DownloadStatus是否相等
		/// </summary>
		/// <param name="s">需要比较的当前实例</param>
		/// <param name="r">需要比较的一个DownloadStatus</param>
		/// <returns>如果s == r返回true, 否则返回false</returns>
		public static bool IsAny(this DownloadStatus s, DownloadStatus r)
		{
			// When exactly one status is passed, C# picks this overload over the params one, so no
			// array is allocated.
			return s == r;
		}

		/// <summary>
		/// 扩展方法, 判断当前DownloadStatus是否在一个DownloadStatus列表中
		/// </summary>
		/// <param name="s">需要判断的当前实例</param>
		/// <param name="range">是否在此DownloadStatus的列表中</param>
		/// <returns>存在为true, 不存在为false</returns>
		public static bool IsAny(this DownloadStatus s, params DownloadStatus[] range)
		{
			// An empty range gives false, because no element can match.
			return range.Any(v => s == v);
		}

		/// <summary>
		/// 扩展方法, 判断当前DownloadStatus不是一个DownloadStatus列表中的任何一个
		/// </summary>
		/// <param name="s">需要判断的当前实例</param>
		/// <param name="range">是否在此DownloadStatus的列表中</param>
		/// <returns>不存在为true, 存在为false</returns>
		public static bool IsNot(this DownloadStatus s, params DownloadStatus[] range)
		{
			// An empty range gives true, so IsNot with no arguments is the opposite of IsAny with
			// no arguments.
			return range.All(v => s != v);
		}
	}
}
