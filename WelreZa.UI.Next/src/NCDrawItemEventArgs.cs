/*
 * Bundles what a handler needs to paint one item: its index, its selected flag, the Graphics to
 * draw on and its bounds, all fixed at construction.
 */
using System;
using System.Drawing;

namespace WelreZa.UI.Next
{
	public class NCDrawItemEventArgs : EventArgs
	{
		public int Index { get; private set; }
		public bool Selected { get; private set; }
		public Graphics Graphics { get; private set; }
		public Rectangle Bounds { get; private set; }

		public NCDrawItemEventArgs (int index, bool selected, Graphics graphics, Rectangle bounds)
		{
			Index = index;
			Selected = selected;
			Graphics = graphics;
			Bounds = bounds;
		}
	}
}
