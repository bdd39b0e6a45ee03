namespace WelreZa.Utilities
{
    /// <summary>
    /// System.Lazy&lt;T&gt; with the default constructor of T.
    /// </summary>
    public class Lazy<T> : System.Lazy<T>
    {
    }
}
