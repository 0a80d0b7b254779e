using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes.Text;

namespace FenreTix.Classes.Xml
{
    /// <summary>
    /// Xml serializable dictionary of K keys and T values
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IXmlSerializablePropertyBag<K, T> : MITEBEX_IXmlSerializableDeserializable, IDictionary<K, T>
    {
        bool SafeMode { get; set; }
        T DefaultValue { get; set; }
    }

    /// <summary>
    /// Xml serializable dictionary of string keys and T values
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IXmlSerializablePropertyBag<T> : MITEBEX_IXmlSerializablePropertyBag<string, T>
    {
    }

    /// <summary>
    /// Xml serializable dictionary of string keys and string values
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IXmlSerializablePropertyBag : MITEBEX_IXmlSerializablePropertyBag<string>, MITEBEX_IApplySubstitutionRules
    {
        string[] AddObjectProperties(string key, object obj);
        XmlDocument ToNativeXmlDom();
        void FromNativeXmlDom(XmlDocument dom);
    }
}
