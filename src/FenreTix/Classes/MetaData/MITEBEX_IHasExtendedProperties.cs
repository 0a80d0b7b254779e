/*
 * Declares one read-only ExtendedProperties bag of XML-serializable properties. Its attributes tag
 * it as an InputOutput data field rather than a primary or foreign key, and make it browsable
 * under the Features category.
 */
using System.Xml.Serialization;
using System.ComponentModel;

using FenreTix.Classes.DesignPatterns;
using FenreTix.Classes.Services;
using FenreTix.Classes.Security;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Business;
using FenreTix.Classes.DesignPatterns.Adapter;

namespace FenreTix.Classes.MetaData
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IHasExtendedProperties
	{
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
        [Browsable(true), Description("Extended properties of the item"), Category("Features")]
        MITEBEX_IXmlSerializablePropertyBag ExtendedProperties { get; }
	}
}
