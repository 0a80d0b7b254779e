/*
 * A backupable code carrying a read-only prefix and a settable date-time token that can also be
 * read as a string.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.Schema;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Codes
{
	[ComVisible(true)]
	public interface MITEBEX_IPrefixedTimeCode : MITEBEX_IBackupableCode
	{
		string Prefix{get;}
		DateTime DateTimeToken{get;set;}
		string DateTimeTokenString{get;}
	}
}
