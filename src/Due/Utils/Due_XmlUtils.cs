using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace Due.Utils
{
    /// <summary>
    /// This class allows many commonly repeated operations with xml elements
    /// </summary>
    [ComVisible(true)]
    public class Due_XmlUtils
    {
        /// <summary>
        /// Gets a non validating text reader with the specified xml contents. Ignores any white space
        /// reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static XmlTextReader GetReader(string xml)
        {
            // The string is parsed as XML content, not a file path or URL. Because whitespace-only
            // nodes are skipped, readers see only significant nodes.
            XmlTextReader res = new XmlTextReader(xml, XmlNodeType.Document, null);
            res.WhitespaceHandling = WhitespaceHandling.None;
            return res;
        }


        /// <overloads>Gets the value of the element's attribute, and if the attribute is empty specifies a default
        /// value which will be returned indeed.</overloads>
        /// <summary>
        /// Gets the value of the element's attribute, and if the attribute is empty specifies a default
        /// value which will be returned indeed.
        /// </summary>
        /// <param name="el"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetAttributeValue(XmlElement el, string attributeName, string defaultValue)
        {
            if (el == null)
            {
                // The Italian text is the exception's parameter name, not its message, because of
                // the single-string constructor.
                throw new ArgumentNullException("Impossibile ottenere il valore dell'attributo '" + attributeName + "' da un nodo nullo");
            }
            if (!Due_StringUtils.HasContent(attributeName))
            {
                throw new ArgumentNullException("Impossibile ottenere il valore di un attributo con nome vuoto o nullo");
            }
            // A present but empty attribute returns "", not defaultValue. Only a missing attribute
            // falls back.
            XmlAttribute xatt = el.Attributes[attributeName];
            if (xatt == null)
            {
                return defaultValue;
            }
            return xatt.Value;
        }


        public static string GetChildText(XmlElement el, string childNodeName, string defaultValue)
        {
            if (el == null)
            {
                throw new ArgumentNullException("Impossibile ottenere il valore del nodo figlio '" + childNodeName + "' da un nodo nullo");
            }
            if (!Due_StringUtils.HasContent(childNodeName))
            {
                throw new ArgumentNullException("Impossibile ottenere il valore di un nodo figlio con nome vuoto o nullo");
            }
            // The indexer returns the first direct child element with that name, and deeper
            // descendants are not searched. An empty child returns "", not defaultValue.
            XmlElement xatt = el[childNodeName];
            if (xatt == null)
            {
                return defaultValue;
            }
            return xatt.InnerText;
        }
    }
}
