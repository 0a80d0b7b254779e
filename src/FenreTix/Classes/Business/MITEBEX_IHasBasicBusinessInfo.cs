/*
 * Declares business address, fax, telephone, business code number and company names, and through
 * MITEBEX_IHasTelephoneInfo also brings mobile, car and radio numbers.
 */
using System.Runtime.InteropServices;
using System.Web;
using System.Security;

namespace FenreTix.Classes.Business
{
	[ComVisible(true)]
	public interface MITEBEX_IHasBasicBusinessInfo:MITEBEX_IHasTelephoneInfo
	{
		string BusinessAddressCity {get;set;}
		string BusinessAddressCountry {get;set;}	
		string BusinessAddressPostalCode {get;set;}
		string BusinessAddressState {get;set;}
		string BusinessAddressStreet {get;set;}
		string BusinessFaxNumber {get;set;}

		string BusinessTelephoneNumber {get;set;}
		string BusinessCodeNumber {get;set;}
		string CompanyName {get;set;}
		string CompanyFullName {get;set;}
	}
}
