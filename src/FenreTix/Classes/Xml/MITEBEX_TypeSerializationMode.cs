using System.Runtime.InteropServices;

namespace FenreTix.Classes.Xml
{
    /// <summary>
    /// How the type of a serialized value is written in the "type" attribute of its node
    /// </summary>
    [ComVisible(true)]
    public enum MITEBEX_TypeSerializationMode { DontSerialize, Name, FullName, AssemblyQualifiedName, ClassAssemblyQualifiedName }

    /// <summary>
    /// Encoding of an xml string
    /// </summary>
    [ComVisible(true)]
    public enum MITEBEX_EncodingXml { UTF8, UTF16, ISO88591, BASE64 }

    /// <summary>
    /// Kind of file an xml serialization is stored into
    /// </summary>
    [ComVisible(true)]
    public enum MITEBEX_XmlDataFileType { PlainText, Compressed, Encrypted }
}
