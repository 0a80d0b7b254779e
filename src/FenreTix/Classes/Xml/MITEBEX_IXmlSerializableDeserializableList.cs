using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Xml
{
    /// <summary>
    /// Xml serializable list of items of type T
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IXmlWeakTypedSerializableDeserializableList<T> : MITEBEX_IXmlSerializableDeserializable, IList<T>
    {
    }

    /// <summary>
    /// Xml serializable list of xml serializable items of type T
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IXmlSerializableDeserializableList<T> : MITEBEX_IXmlWeakTypedSerializableDeserializableList<T>
    {
    }
}
