/*
 * Keeps one combined delegate per event key, so handlers can be attached, detached and invoked by
 * key. Each operation locks the shared dictionary itself through Monitor.
 */
using System;
using System.Collections.Generic;

namespace WelreZa.Core
{
	/// <summary>
	/// It has no members, so each instance compares by reference and serves as its own distinct
	/// key.
	/// </summary>
	public sealed class CEventKey
	{
	}

	public sealed class CEventSet
	{   
	    private readonly Dictionary<CEventKey, Delegate> events;
		public CEventSet()
		{
			events = new Dictionary<CEventKey, Delegate>();
		}

        public void Add(CEventKey eventKey, Delegate handler)
		{   
			System.Threading.Monitor.Enter(events);
			Delegate d;
			events.TryGetValue(eventKey, out d);
			// For a new key TryGetValue leaves d null, and Delegate.Combine with null returns just
			// the handler.
			events[eventKey] = Delegate.Combine(d, handler);
			System.Threading.Monitor.Exit(events);
		}

        public void Remove(CEventKey eventKey, Delegate handler)
		{
			System.Threading.Monitor.Enter(events);
			Delegate d;
			if (events.TryGetValue (eventKey, out d))
			{
				d = Delegate.Remove (d, handler);
				// Delegate.Remove yields null once the last handler is gone, and the key is then
				// dropped rather than stored as null.
				if (d != null)
				{
				    events[eventKey] = d;
				}
				else
				{
				    events.Remove (eventKey);
				}
			}
			System.Threading.Monitor.Exit(events);
		}

		public void Clear()
		{
			System.Threading.Monitor.Enter(events);
		    events.Clear();
			System.Threading.Monitor.Exit(events);
		}
		public void Raise<TEventArgs>(CEventKey eventKey, object sender, TEventArgs e)
		{
			System.Threading.Monitor.Enter(events);
			try
			{
			    Delegate d;
			    events.TryGetValue(eventKey, out d);
			    if (d != null)
			    {
				    // DynamicInvoke binds arguments at runtime, so a handler whose parameters
				    // don't fit sender and e throws here.
				    d.DynamicInvoke(sender, e);
			    }
			}
			finally
			{
				System.Threading.Monitor.Exit(events);
			}
		}
	}
}
