/*
 * Carries an item index and mouse location, both set once by the constructor and read-only
 * afterward.
 */
using System;
using System.Drawing;

namespace WelreZa.UI.Next
{
	public class ItemMouseEventArgs : EventArgs
	{
		public int Index { get; private set; }
		public Point Location { get; private set; }

		public ItemMouseEventArgs (int index, Point location)
		{
			Index = index;
			Location = location;
		}
	}
}
