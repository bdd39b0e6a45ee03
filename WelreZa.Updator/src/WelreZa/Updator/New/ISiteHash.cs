namespace WelreZa.Updator.New
{
    /// <summary>
    /// SitePack 中各站点的 Hash 接口
    /// </summary>
    public interface ISiteHash
    {
        /// <summary>
        /// 站点名称
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 本地 Hash 值
        /// </summary>
        string LocalHash { get; set; }
    }
}
