using System;
using WelreZa.Core.Thread;
using WelreZa.Core.Algorithms;
using WelreZa.Core.Interfaces;
using WelreZa.Utilities;

namespace WelreZa.Core
{
    public static class EventArgExtensions
    {
        public static void Raise<TEventArgs>(this TEventArgs e, Object sender, ref EventHandler<TEventArgs> eventDelegate)
                         where TEventArgs : EventArgs
        {
            // Copy a reference to the delegate field now into a temporary field for thread safety
            var temp = System.Threading.Interlocked.CompareExchange(ref eventDelegate, null, null);

            // If any methods registered interest with our event, notify them
            if (temp != null) temp(sender, e);
        }
    }
}
