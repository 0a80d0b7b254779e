/*
 * Exposes the file-as text as a property and through GetFileAs/SetFileAs; SetFileAs returns a bool
 * whose meaning implementers define.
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
	public interface MITEBEX_IHasFileAs { 
	  string FileAs {get;set;}
	  string GetFileAs();
	  bool SetFileAs(string n);
	}
}
