/*
 * Reports a scroll bar's new visibility, fixed when the arguments are built.
 */
using System;

namespace WelreZa.UI.Next
{
	public class NCScrollBarVisbleChangedEventArgs : EventArgs
	{
		public bool Visble { get; private set; }

		public NCScrollBarVisbleChangedEventArgs (bool visble)
		{
			Visble = visble;
		}
	}
}
