/*
 * Sets the start date from ticks or from a DateTime; both overloads return a bool.
 */
using System;
using System.Runtime.InteropServices;
namespace FenreTix.Classes.Chronos
{
	[ComVisible(true)]
	public interface MITEBEX_IHasStartDate_Set {
		bool setStartDate(long ticks);
		bool setStartDate(DateTime n);
	}
}
