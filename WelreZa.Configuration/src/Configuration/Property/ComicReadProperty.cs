using WelreZa.Versioning;
using Newtonsoft.Json;

namespace WelreZa.Configuration.Property
{
	/// <summary>
	///  漫画阅读属性
	/// </summary>
	[ClassVersion("2.1.0.0", typeof(ComicReadPropetyVersionConvertor))]
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class ComicReadProperty
	{
		#region Pro

		/// <summary>
		/// 章节云端ID
		/// </summary>
		[JsonProperty]
		public int CloudID { get; set; }

		/// <summary>
		///  章节Index
		/// </summary>
		[JsonProperty]
		public int EpisodeIndex { get; set; }

		/// <summary>
		/// ReadTime
		/// </summary>
		[JsonProperty]
		public long ReadTime { get; set; }

		/// <summary>
		///章节名称
		/// </summary>
		[JsonProperty]
		public string  EpisodeName { get; set; }

		/// <summary>
		/// ImageID
		/// </summary>
		[JsonProperty]
		public int ImageID { get; set; }

		/// <summary>
		///  阅读历史ID
		/// </summary>
		public int  HistoryId { get; set; }

		#endregion		
	}
}
