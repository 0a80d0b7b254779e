/*
 * Exposes a code as a settable plain string.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Windows;
using System.Xml.Serialization;
using System.Xml.Schema;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Codes
{
	[ComVisible(true)]
	public interface MITEBEX_IHasCodeString
	{
		/// <summary>
		/// Tagged as an input-output data field rather than a key, unlike Code in
		/// MITEBEX_IHasCode&lt;T&gt;, which is tagged as the primary key.
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput,MITEBEX_KeyType.DataField)]
		string CodeString{get;set;}
	}
}
