/*
 * A code that can return the MITEBEX_IBackupCode matching a given backup token string.
 */
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.Schema;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Codes
{
	[ComVisible(true)]
	public interface MITEBEX_IBackupableCode : MITEBEX_ICode
	{
		MITEBEX_IBackupCode GetBackupCodeForToken(string token);
	}
}
