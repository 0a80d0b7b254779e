/*
 * Holds three email addresses and a web page as strings. GetMailAddress returns a
 * System.Net.Mail.MailAddress whose source address is left to the implementer.
 */
using System.Runtime.InteropServices;
using System.Web;
using System.Security;
using System.Net.Mail;
namespace FenreTix.Classes.Business
{
	[ComVisible(true)]
	public interface MITEBEX_IHasWebInfo
	{
		string Email1Address {get;set;}
		string Email2Address {get;set;}
		string Email3Address {get;set;}
		string WebPage {get;set;}
		MailAddress GetMailAddress();
	}
}
