/*
 * An exception whose only content is the wrapped inner exception; its message is empty.
 */
using System;

namespace WelreZa.Download.Exceptions
{
    public class LoadException : Exception
    {
        public LoadException(Exception innerException) : base(String.Empty,innerException) { }
    }
}
