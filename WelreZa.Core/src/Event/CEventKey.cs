namespace WelreZa.Core.Event
{
    /// <summary>
    ///     Definition of CEventKey, which ensures that each
    ///     key that is used by an event set is unique
    /// </summary>
    public sealed class CEventKey
    {
    }
}
