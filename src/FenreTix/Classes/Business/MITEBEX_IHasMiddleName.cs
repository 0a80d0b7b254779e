/*
 * Exposes the middle name as a property and through GetMiddleName/SetMiddleName; the setter's bool
 * result has a meaning that implementers define.
 */
using System.Security;
using System.Runtime.InteropServices;
using System.Web;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Xml;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Codes;
namespace FenreTix.Classes.Business
{
	[ComVisible(true)]
	public interface MITEBEX_IHasMiddleName { 

	  string MiddleName {get;set;}
	  string GetMiddleName();
	  bool SetMiddleName(string n);
	}
}
