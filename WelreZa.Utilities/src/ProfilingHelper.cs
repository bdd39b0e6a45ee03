using System.Collections.Generic;
using System.Diagnostics;

namespace WelreZa.Utilities
{
    /// <summary>
    /// Times named spans of work: End writes to the debug output how long since the Start of the same
    /// name (the name is formatted with its arguments); an End with no Start writes nothing.
    /// </summary>
    public static class ProfilingHelper
    {
        private static readonly Dictionary<string, Stopwatch> Watches = new Dictionary<string, Stopwatch>();

        public static void Start(string name, params object[] args)
        {
            lock (Watches) Watches[string.Format(name, args)] = Stopwatch.StartNew();
        }

        public static void End(string name, params object[] args)
        {
            Stopwatch watch;
            name = string.Format(name, args);
            lock (Watches)
            {
                if (!Watches.TryGetValue(name, out watch)) return;
                Watches.Remove(name);
            }
            Debug.WriteLine(string.Format("{0}: {1} ms", name, watch.ElapsedMilliseconds));
        }
    }
}
