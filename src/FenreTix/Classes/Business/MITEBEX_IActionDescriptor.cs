using System.Runtime.InteropServices;

namespace FenreTix.Classes.Business
{
    /// <summary>
    /// Date, author and environment of an action on an item
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IActionDescriptor : Xml.MITEBEX_IXmlSerializableDeserializable { }
}
