/*
 * Reads the stop date as a DateTime, a string or a tick count, through properties and methods.
 */
using System;
using System.Runtime.InteropServices;
namespace FenreTix.Classes.Chronos
{
	[ComVisible(true)]
	public interface MITEBEX_IHasStopDate_Get {
		DateTime StopDate{get;}
		string StopDateString{get;}
		long StopDateTicks{get;}
		DateTime getStopDate();
		long getStopDateTicks();
	}
}
