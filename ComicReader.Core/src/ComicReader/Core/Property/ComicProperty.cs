/*
 * Defines the per-comic settings saved as JSON: the comic ID, paging pattern, zoom type and value,
 * and a list of bookmarks. Opt-in member serialization writes only members marked JsonProperty, so
 * FileFullName stays out of the file and must be set within this assembly before saving. Both
 * classes carry a version tag and a convertor type for the versioning library, and the convertors
 * add no functions to their lists.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using WelreZa.Versioning;

namespace ComicReader.Core.Property
{
    [JsonObject(MemberSerialization.OptIn)]
    [ClassVersion("2.0.1.0", typeof(ComicPropetyVersionConvertor))]
    public sealed class ComicProperty
    {
        [JsonProperty]
        public int ComicID;

        [JsonProperty]
        public Enum.PagingPattern PagingPattern
        { get; set; }

        [JsonProperty]
        public int ZoomType
        { get; set; }

        [JsonProperty]
        public double ZoomValue
        { get; set; }

        [JsonProperty]
        public List<ComicBookMarkItem> Bookmarks
        { get; set; }

        public string FileFullName
        {
            get;
            internal set;
        }
    }

    [ClassVersion("2.0.1.0", typeof(ComicBookMarkItemVersionConvertor))]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class ComicBookMarkItem
    {
        [JsonProperty]
        public string EpisodeName
        { get; set; }

        [JsonProperty]
        public int EpisodeIndex
        { get; set; }

        [JsonProperty]
        public int ImageIndex
        { get; set; }

        /// <summary>
        /// Date and Time are plain strings; their format depends on whoever fills them.
        /// </summary>
        [JsonProperty]
        public string Date
        { get; set; }

        [JsonProperty]
        public string Time
        { get; set; }
    }

    #region - Property Convertor -

    public sealed class ComicPropetyVersionConvertor : SerializeVersionConvertorBase
    {
        protected override void BuildFunctionList(SerializeFunctionList funcList)
        {
        }
    }

    public sealed class ComicBookMarkItemVersionConvertor : SerializeVersionConvertorBase
    {
        protected override void BuildFunctionList(SerializeFunctionList funcList)
        {
        }
    }
    #endregion
}
