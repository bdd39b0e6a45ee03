/*
 * Defines the download lifecycle states and a helper that lists every state in declaration order,
 * from Initialization through Error.
 */
using System.Collections.Generic;

namespace WelreZa.Core.Interfaces
{
	public enum DownloadStatus
	{
		//
		// 摘要:
		//     无任何操作
		Initialization = 0,
		//
		// 摘要:
		//     待处理
		Pending = 1,
		//
		// 摘要:
		//     开始
		Downloading = 2,
		//
		// 摘要:
		//     下载完成
		Downloaded = 3,
		//
		// 摘要:
		//     暂停
		Paused = 4,
		//
		// 摘要:
		//     停止
		Stopped = 5,

		Error = 6,
	}
	public static class DownloadStatusHelper
	{
		/// <summary>
		/// Returns a lazy sequence that yields all seven states in numeric order 0 to 6, so a new
		/// enum member appears here only if a yield is added.
		/// </summary>
		public static IEnumerable<DownloadStatus> GetEnumerator()
		{
			yield return DownloadStatus.Initialization;
			yield return DownloadStatus.Pending;
			yield return DownloadStatus.Downloading;
			yield return DownloadStatus.Downloaded;
			yield return DownloadStatus.Paused;
			yield return DownloadStatus.Stopped;
			yield return DownloadStatus.Error;
		}
	}
}
