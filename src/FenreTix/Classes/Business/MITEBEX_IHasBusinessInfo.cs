/*
 * Adds assistant, office location, second business telephone, department and job title to the
 * basic business fields; naming MITEBEX_IHasTelephoneInfo again adds nothing.
 */
using System.Runtime.InteropServices;
using System.Security;
using FenreTix.Classes.Business;
using System.Web;
namespace FenreTix.Classes.Business
{
	[ComVisible(true)]
	public interface MITEBEX_IHasBusinessInfo: MITEBEX_IHasBasicBusinessInfo,MITEBEX_IHasTelephoneInfo
	{
		string AssistantName {get;set;}
		string OfficeLocation {get;set;}
		string Business2TelephoneNumber {get;set;}
		string Department {get;set;}
		string JobTitle {get;set;}
	}
}
