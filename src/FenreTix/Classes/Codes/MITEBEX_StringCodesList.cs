/*
 * List of plain string codes; each item created for an XML node starts as a blank
 * MITEBEX_StringCode, whatever the node contains.
 */
using System.Xml;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Utils;
using FenreTix_Platform.Properties;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Codes
{
    /// <summary>
    /// Generic list of Codes
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_StringCodesList : MITEBEX_CodesList<MITEBEX_StringCode>
    {
        protected override MITEBEX_StringCode GetNewItemInstance(XmlNode n)
        {
            return new MITEBEX_StringCode();
        }
    }
}
