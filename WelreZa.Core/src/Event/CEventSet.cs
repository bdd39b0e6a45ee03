using System;
using System.Collections.Generic;
using System.Threading;

namespace WelreZa.Core.Event
{
    /// <summary>
    ///     This class encapsulates a set of generic events,
    ///     indexed by the event key.
    /// </summary>
    public sealed class CEventSet
    {
        /// <summary>
        ///     Defines a dictionary mapping between the keys, defining
        ///     the events, and the events implementations as delegates.
        /// </summary>
        private readonly Dictionary<CEventKey, Delegate> events;

        /// <summary>
        ///     Constructs a new instance of an event set.
        /// </summary>
        public CEventSet()
        {
            //Create a new dictionary construct for managing the events
            this.events = new Dictionary<CEventKey, Delegate>();
        }

        /// <summary>
        ///     Adds a new event handler to a specific event, indexed by
        ///     the key, to the current set.
        /// </summary>
        /// <param name="eventKey"></param>
        /// <param name="handler"></param>
        public void Add(CEventKey eventKey, Delegate handler)
        {
            // Adding and removing replace the stored delegate under the same lock, so two
            // concurrent Add calls cannot lose one of the handlers. A missing key yields null, and
            // Delegate.Combine with null returns the handler alone.
            Monitor.Enter(this.events);
            Delegate onEvent;
            this.events.TryGetValue(eventKey, out onEvent);
            this.events[eventKey] = Delegate.Combine(onEvent, handler);
            Monitor.Exit(this.events);
        }

        /// <summary>
        ///     Removes an event handler from the current set.
        /// </summary>
        /// <param name="eventKey"></param>
        /// <param name="handler"></param>
        public void Remove(CEventKey eventKey, Delegate handler)
        {
            Monitor.Enter(this.events);
            Delegate onEvent;
            if (this.events.TryGetValue(eventKey, out onEvent))
            {
                // Delegate.Remove drops only the last matching occurrence, so a handler added
                // twice stays subscribed once.
                onEvent = Delegate.Remove(onEvent, handler);
                // When the last handler goes, the key is removed rather than kept with a null
                // value.
                if (null != onEvent)
                {
                    this.events[eventKey] = onEvent;
                }
                else
                {
                    // A key that was never added is left untouched.
                    this.events.Remove(eventKey);
                }
            }
            Monitor.Exit(this.events);
        }

        /// <summary>
        ///     Removes all the registered event keys.
        /// </summary>
        public void Clear()
        {
            Monitor.Enter(this.events);
            this.events.Clear();
            Monitor.Exit(this.events);
        }

        /// <summary>
        ///     Raises/triggers the event for the specified key.
        /// </summary>
        /// <typeparam name="TEventArgs">Type of the event args.</typeparam>
        /// <param name="eventKey">The event key.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        public void Raise<TEventArgs>(CEventKey eventKey, Object sender, TEventArgs e)
        {
            // Handlers run while the lock is held, so a handler that adds, removes or raises on
            // another thread will wait until all handlers finish. If a handler throws,
            // the lock is still released.
            Monitor.Enter(this.events);
            try
            {
                Delegate onEvent;
                this.events.TryGetValue(eventKey, out onEvent);
                if (null != onEvent)
                {
                    // DynamicInvoke wraps a handler exception in TargetInvocationException. The
                    // argument types must match the delegate signature at run time, or it throws.
                    onEvent.DynamicInvoke(new object[] {sender, e});
                }
            }
            finally
            {
                Monitor.Exit(this.events);
            }
        }
    }
}
