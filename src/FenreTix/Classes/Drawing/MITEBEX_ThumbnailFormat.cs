/*
 * Describes one named thumbnail size with its output file extension, and round-trips it through
 * XML. SerializeIntoXmlNode lets the base class write first, then adds four child values under the
 * tags extension, nameFormat, width and height. FromXmlNode reads those same four tags back by
 * name.
 */
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Drawing
{
    /// <summary>
    /// A serializable thumbnail format
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_ThumbnailFormat : MITEBEX_XmlSerializableDeserializable
    {
        #region "Properties"

        public string NameFormat { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string FileFormatExtension { get; set; }

        #endregion

        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, FileFormatExtension, "extension", MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, NameFormat, "nameFormat", MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_Int32(parentNode, Width, "width", MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_Int32(parentNode, Height, "height", MITEBEX_TypeSerializationMode.DontSerialize);
        }

        public override void FromXmlNode(XmlNode nodo)
        {
            // A missing tag falls back to the default given in each call, so an incomplete node
            // loads as empty strings and a 0x0 size.
            FileFormatExtension = SerializationProcessor.FromParentXmlNode_String(nodo, "extension", string.Empty);
            NameFormat = SerializationProcessor.FromParentXmlNode_String(nodo, "nameFormat", string.Empty);
            Width = SerializationProcessor.FromParentXmlNode_Int32(nodo, "width", 0);
            Height = SerializationProcessor.FromParentXmlNode_Int32(nodo, "height", 0);
        }

        public override string ToString()
        {
            // For example, NameFormat "Small", extension "jpg" and a 120 by 80 size give "Small
            // (jpg): 120x80"; a null string property concatenates as empty text.
            return NameFormat + " (" + FileFormatExtension + "): " + Width + "x" + Height;
        }
    }
}
