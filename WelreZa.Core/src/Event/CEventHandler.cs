namespace WelreZa.Core.Event
{
    /// <summary>
    ///     generic definition of an event handler
    /// </summary>
    public delegate void CEventHandler<T>(object sender, T t);
}
