/*
 * Gives an object a settable code of type T, where T must implement MITEBEX_ICode.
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
	public interface MITEBEX_IHasCode<T> where T:MITEBEX_ICode
	{
			/// <summary>
			/// The attribute marks Code as an input-output field and as the primary key for
			/// data-interface mapping.
			/// </summary>
			[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput,MITEBEX_KeyType.PrimaryKey)]	
			T Code {get;set;}
	}
}
