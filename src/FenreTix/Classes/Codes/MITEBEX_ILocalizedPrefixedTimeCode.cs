/*
 * Adds a settable CultureInfo to a prefixed time code; how the culture is applied is left to
 * implementers.
 */
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.Schema;
using FenreTix.Classes.Xml;
using System.Globalization;
using FenreTix.Classes.GenericInterfaces;
namespace FenreTix.Classes.Codes
{
	[ComVisible(true)]
	public interface MITEBEX_ILocalizedPrefixedTimeCode : MITEBEX_IPrefixedTimeCode {
		CultureInfo Culture {get;set;}
	}
}
