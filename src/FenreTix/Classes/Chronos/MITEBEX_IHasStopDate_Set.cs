/*
 * Sets the stop date from ticks or from a DateTime; both overloads return a bool.
 */
using System;
using System.Runtime.InteropServices;
namespace FenreTix.Classes.Chronos
{
	[ComVisible(true)]
	public interface MITEBEX_IHasStopDate_Set {
		bool setStopDate(long ticks);
		bool setStopDate(DateTime n);
	}
}
