using System;

namespace WelreZa
{
    /// <summary>
    /// Error output of the updator, its window and the gasket (also compiled into the gasket).
    /// </summary>
    public static class DEBUG
    {
        public static void PrintException(Exception ex)
        {
            Console.WriteLine(ex);
        }

        public static string ReadableException(Exception ex)
        {
            return ex.Message;
        }
    }
}
