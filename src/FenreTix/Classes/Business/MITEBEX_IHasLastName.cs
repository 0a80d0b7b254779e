/*
 * Exposes the last name as a property and through methods; the getter is spelled getLastName, in
 * lower case unlike SetLastName.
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
	public interface MITEBEX_IHasLastName { 

	  string LastName {get;set;}
	  string getLastName();
	  bool SetLastName(string n);
	}
}
