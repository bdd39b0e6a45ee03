/*
 * Colored console lines written under one lock that Invoke shares.
 */
using System;

namespace WelreZa.Utilities
{
    /// <summary>
    /// 彩色控制台输出; Invoke 让一组输出不被其他线程打断
    /// </summary>
    public static class ConsoleHelper
    {
        public delegate void Action();

        private static readonly object _locker = new object();

        public static void Invoke(Action action)
        {
            if (action == null) return;
            // The lock is reentrant, so WriteLineWithColor inside an Invoke group doesn't block.
            lock (_locker) action();
        }

        public static void SetColor(ConsoleColor color)
        {
            Console.ForegroundColor = color;
        }

        public static void ResetColor()
        {
            Console.ResetColor();
        }

        public static void WriteLineWithColor(ConsoleColor color, string format, params object[] args)
        {
            lock (_locker)
            {
                SetColor(color);
                // Without args the text is printed as is, so braces in it never reach
                // string.Format.
                Console.WriteLine(args.Length == 0 ? format : string.Format(format, args));
                ResetColor();
            }
        }
    }
}
