using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Xml;

namespace FenreTix.Classes.Xml
{
    /// <summary>
    /// Object that serializes itself into xml
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IXmlSerializable
    {
        XmlNode ToXmlNode();
        void SerializeIntoXmlNode(XmlNode parentNode);
    }

    /// <summary>
    /// Object that deserializes itself from xml
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IXmlDeserializable
    {
        void FromXmlNode(XmlNode nodo);
        void FromXmlString(string xml, MITEBEX_EncodingXml e);
    }

    /// <summary>
    /// Object that serializes and deserializes itself into and from xml
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IXmlSerializableDeserializable : MITEBEX_IXmlSerializable, MITEBEX_IXmlDeserializable, ISerializable, System.Xml.Serialization.IXmlSerializable
    {
        MITEBEX_IXmlSerializerDeserializer SerializationProcessor { get; }
        XmlDocument ToXmlDom();
        string ToXmlString(MITEBEX_EncodingXml encoding);
        void ToXmlFile(string nomeFile);
        void FromXmlDom(XmlDocument dom);
        void FromXmlFile(string nomeFile);
    }

    /// <summary>
    /// Object that carries extended metadata as an xml document
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IHasExtendedMetadata
    {
        XmlDocument ExtendedMetadata { get; set; }
    }
}
