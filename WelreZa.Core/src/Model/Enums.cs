namespace WelreZa.Core.Model
{
    /// <summary>
    /// Values as IxbeVo.Api.Thrift.Serivce.TagType where they match; sites name them differently.
    /// </summary>
    public enum TagType
    {
        Tag = 0,
        Label = Tag,
        Category = 1,
        Area = 2,
        Class = 3,
        Sex = 4,
        Theme = 5
    }

    /// <summary>
    /// 正篇(有序) / 番外(无序); sites name them differently.
    /// </summary>
    public enum EpisodeType
    {
        Normal = 0,
        Order = Normal,
        Ordered = Normal,
        Default = Normal,
        SerialStory = Normal,
        Special = 1,
        NoOrder = Special,
        Extra = Special,
        Limited = Special,
        Single = Special,
        Annex = Special,
        Sample = Special
    }

    /// <summary>
    /// 未知 / 连载 / 完结; sites name them differently.
    /// </summary>
    public enum ComicStatus
    {
        Unknown = 0,
        None = Unknown,
        Default = Unknown,
        Serializing = 1,
        Ongoing = Serializing,
        Runing = Serializing,
        Serial = Serializing,
        UnFinished = Serializing,
        Going = Serializing,
        Completed = 2,
        End = Completed,
        Finish = Completed,
        Finished = Completed
    }
}
