/*
 * Exposes the first name as a property and through GetFirstName/SetFirstName; SetFirstName returns
 * a bool whose meaning implementers define.
 */
using System.Security;
using System.Runtime.InteropServices;
using System.Web;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Codes;
namespace FenreTix.Classes.Business
{
	[ComVisible(true)]
	public interface MITEBEX_IHasFirstName { 
	  
	  string FirstName {get;set;}
	  string GetFirstName();
	  bool SetFirstName(string n);
	
	}
}
