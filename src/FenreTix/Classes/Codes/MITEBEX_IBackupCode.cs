/*
 * A code that also carries the code of the item it backs up and a read-only backup token.
 */
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.Schema;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Codes
{
	[ComVisible(true)]
	public interface MITEBEX_IBackupCode : MITEBEX_ICode
	{
		MITEBEX_ICode ItemCode{get;}
		string BackupToken {get;}
	}
}
