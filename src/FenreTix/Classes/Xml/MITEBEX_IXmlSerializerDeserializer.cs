/*
 * Declares the contract of a processor that writes typed values as child nodes under a parent xml
 * node and reads them back. MITEBEX_IXmlSerializerDeserializer joins the writer and reader halves,
 * and it is the type MITEBEX_IHasSerializationProcessor and MITEBEX_IXmlSerializableDeserializable
 * expose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;

namespace FenreTix.Classes.Xml
{
    /// <summary>
    /// Writes values into xml nodes
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IXmlSerializer
    {
        /// <summary>
        /// Each writer takes the parent to write under, the value, the child tag name, and a
        /// MITEBEX_TypeSerializationMode that decides whether and how the value's type is recorded.
        /// Each returns an XmlNode.
        /// </summary>
        XmlNode SerializeIntoXmlNode_BytesArray(XmlNode parentNode, byte[] ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        XmlNode SerializeIntoXmlNode_String(XmlNode parentNode, string ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        XmlNode SerializeIntoXmlNode_Int32(XmlNode parentNode, int ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        XmlNode SerializeIntoXmlNode_Int64(XmlNode parentNode, long ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        XmlNode SerializeIntoXmlNode_Double(XmlNode parentNode, double ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        XmlNode SerializeIntoXmlNode_Float(XmlNode parentNode, float ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        /// <summary>
        /// Generic writer whose name carries the Legacy suffix, alongside the type-specific ones.
        /// </summary>
        XmlNode SerializeIntoXmlNode_Legacy<T>(XmlNode parentNode, T ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        /// <summary>
        /// Takes any object implementing MITEBEX_IXmlSerializable, whose ToXmlNode and
        /// SerializeIntoXmlNode let it produce its own xml.
        /// </summary>
        XmlNode SerializeIntoXmlNode_IXmlSerializable(XmlNode parentNode, MITEBEX_IXmlSerializable ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        XmlNode SerializeIntoXmlNode_Decimal(XmlNode parentNode, decimal ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        XmlNode SerializeIntoXmlNode_Bool(XmlNode parentNode, bool ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        XmlNode SerializeIntoXmlNode_Char(XmlNode parentNode, char ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        XmlNode SerializeIntoXmlNode_Version(XmlNode parentNode, Version ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        /// <summary>
        /// Takes a List&lt;string&gt;, the same type FromParentXmlNode_StringList returns.
        /// </summary>
        XmlNode SerializeIntoXmlNode_StringList(XmlNode parentNode, List<string> ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        XmlNode SerializeIntoXmlNode_DateTime(XmlNode parentNode, DateTime ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        /// <summary>
        /// Takes a whole XmlDocument, matching FromParentXmlNode_EmbeddedXmlDocumentRoot on the
        /// reading side.
        /// </summary>
        XmlNode SerializeIntoXmlNode_EmbeddedXmlDocumentRoot(XmlNode parentNode, XmlDocument ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        /// <summary>
        /// The object and generic overloads carry no type in their name, unlike the writers above.
        /// </summary>
        XmlNode SerializeIntoXmlNode(XmlNode parentNode, object ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
        XmlNode SerializeIntoXmlNode<T>(XmlNode parentNode, T ogg, string tagName, MITEBEX_TypeSerializationMode typeSerializationMode);
    }

    /// <summary>
    /// Reads values back from xml nodes
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IXmlDeserializer
    {
        /// <summary>
        /// Works on the node itself, while every FromParentXmlNode method gets a parent node and a
        /// tag name instead.
        /// </summary>
        T FromXmlNode<T>(XmlNode nodo, T ogg);
        T FromParentXmlNode<T>(XmlNode parentNode, T ogg, string tagName);
        /// <summary>
        /// T must implement MITEBEX_IXmlDeserializable, the interface with FromXmlNode and
        /// FromXmlString.
        /// </summary>
        T FromParentXmlNode_IXmlDeserializable<T>(XmlNode parentNode, string tagName, T defVal) where T : MITEBEX_IXmlDeserializable;
        /// <summary>
        /// Returns an XmlNode rather than a converted value, with an XmlNode as its default.
        /// </summary>
        XmlNode FromParentXmlNode_XmlNode(XmlNode parentNode, string tagName, XmlNode defVal);
        /// <summary>
        /// Reads a System.Drawing Color, which is why this file imports System.Drawing.
        /// </summary>
        Color FromParentXmlNode_Color(XmlNode parentNode, string tagName, Color defVal);
        Uri FromParentXmlNode_Uri(XmlNode parentNode, string tagName, Uri defVal);
        TimeSpan FromParentXmlNode_TimeSpan(XmlNode parentNode, string tagName, TimeSpan defVal);
        byte[] FromParentXmlNode_BytesArray(XmlNode parentNode, string tagName, byte[] defVal);
        string FromParentXmlNode_String(XmlNode parentNode, string tagName, string defVal);
        char FromParentXmlNode_Char(XmlNode parentNode, string tagName, char defVal);
        XmlDocument FromParentXmlNode_EmbeddedXmlDocumentRoot(XmlNode parentNode, string tagName, XmlDocument defVal);
        Version FromParentXmlNode_Version(XmlNode parentNode, string tagName, Version defVal);
        DateTime FromParentXmlNode_DateTime(XmlNode parentNode, string tagName, DateTime defVal);
        List<string> FromParentXmlNode_StringList(XmlNode parentNode, string tagName, List<string> defVal);
        int FromParentXmlNode_Int32(XmlNode parentNode, string tagName, int defVal);
        double FromParentXmlNode_Double(XmlNode parentNode, string tagName, double defVal);
        float FromParentXmlNode_Float(XmlNode parentNode, string tagName, float defVal);
        T FromParentXmlNode_Legacy<T>(XmlNode parentNode, string tagName, T defVal);
        bool FromParentXmlNode_Bool(XmlNode parentNode, string tagName, bool defVal);
        /// <summary>
        /// Generic reader that takes both an existing value (ogg) and a default of type T.
        /// </summary>
        T FromParentXmlNode<T>(XmlNode parentNode, T ogg, string tagName, T defVal);
    }

    /// <summary>
    /// Writes values into xml nodes and reads them back
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IXmlSerializerDeserializer : MITEBEX_IXmlSerializer, MITEBEX_IXmlDeserializer
    {
        /// <summary>
        /// The only member added beyond the merged writer and reader contracts.
        /// </summary>
        string TypeTagName { get; }
    }
}
