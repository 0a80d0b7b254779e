/*
 * Reads the start date as a DateTime, a string or a tick count, through both properties and
 * methods.
 */
using System;
using System.Runtime.InteropServices;
namespace FenreTix.Classes.Chronos
{
	[ComVisible(true)]
	public interface MITEBEX_IHasStartDate_Get {
		DateTime StartDate{get;}
		string StartDateString{get;}
		long StartDateTicks{get;}
		DateTime getStartDate();
		long getStartDateTicks();
	}
}
