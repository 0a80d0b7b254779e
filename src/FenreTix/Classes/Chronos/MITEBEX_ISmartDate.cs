/*
 * Holds one date that can be set as a DateTime or as ticks, and read back in either form or as a
 * string. It can also be reset.
 */
using System;
using System.Runtime.InteropServices;
using FenreTix.Classes.GenericInterfaces;
namespace FenreTix.Classes.Chronos
{
	[ComVisible(true)]
	public interface MITEBEX_ISmartDate:MITEBEX_IResettable {
		DateTime Date {get;set;}
		string DateString {get;}
		long DateTicks {get;set;}
		DateTime getDate();
		long getDateTicks();
		bool setDate(DateTime n);
		bool setDate(long n);
	}
}
