namespace IxbeVo.Communication
{
    /// <summary>
    /// A service instance that forwards its operations to a provider set by its host.
    /// </summary>
    public interface IWCFService<TDependency>
    {
        TDependency Dependency { get; set; }
    }
}
