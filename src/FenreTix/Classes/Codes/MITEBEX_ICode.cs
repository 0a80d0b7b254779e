/*
 * The base code contract: a settable string Value, a validity check for candidate strings, XML
 * round-trip, cloning, and ordering against any object or another code.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.Schema;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Codes
{
	[ComVisible(true)]
	public interface MITEBEX_ICode : MITEBEX_IXmlSerializableDeserializable, ICloneable, IComparable, IComparable<MITEBEX_ICode>
	{
	    string Value{get;set;}
		bool IsValueValid(string val);
	}
}
