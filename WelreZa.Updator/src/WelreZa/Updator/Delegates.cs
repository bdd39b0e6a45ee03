using System;

namespace WelreZa.Updator
{
    /// <summary>
    /// These delegates sit in the WelreZa.Updator namespace, so inside it Action and Func resolve
    /// to these and not to the System types.
    /// </summary>
    public delegate void Action();
    public delegate void Action<T1, T2>(T1 arg1, T2 arg2);
    public delegate void Action<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
    public delegate void Action<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
    public delegate R Func<T, R>(T arg);
}
