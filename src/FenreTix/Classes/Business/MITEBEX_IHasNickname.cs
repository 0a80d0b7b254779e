/*
 * Exposes the nickname both as a property and through GetNickname/SetNickname. SetNickname returns
 * a bool whose meaning implementers define, and the interface is visible to COM clients.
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
	/// <summary>
	/// Nickname, the value MITEBEX_IContactService.GetContactNickname returns.
	/// </summary>
	[ComVisible(true)]
	public interface MITEBEX_IHasNickname { 
	
	  string Nickname {get;set;}
	  string GetNickname();
	  bool SetNickname(string n);
	
	}
}
