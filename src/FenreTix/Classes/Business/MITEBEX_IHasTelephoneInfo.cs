/*
 * Holds three extra telephone numbers, mobile, car and radio, as plain strings; no format is
 * enforced here.
 */
using System.Runtime.InteropServices;
using System.Web;
using System.Security;
using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.Business
{
	[ComVisible(true)]
	public interface MITEBEX_IHasTelephoneInfo
	{
		string MobileTelephoneNumber {get;set;}
		string CarTelephoneNumber {get;set;}
		string RadioTelephoneNumber {get;set;}
	}
}
