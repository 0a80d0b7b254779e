using System.Collections.Generic;
using System.Runtime.InteropServices;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.GenericInterfaces
{
    /// <summary>
    /// Non-generic (string) forms of the generic "Has..." interfaces
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IHasName_Get : MITEBEX_IHasName_Get<string> { }

    [ComVisible(true)]
    public interface MITEBEX_IHasName : MITEBEX_IHasName<string> { }

    [ComVisible(true)]
    public interface MITEBEX_IHasDescription : MITEBEX_IHasDescription<string> { }

    [ComVisible(true)]
    public interface MITEBEX_IHasShortName : MITEBEX_IHasShortName<string> { }

    [ComVisible(true)]
    public interface MITEBEX_IHasFriendlyName : MITEBEX_IHasFriendlyName<string> { }

    /// <summary>
    /// Object that exposes the processor it serializes itself with
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IHasSerializationProcessor
    {
        MITEBEX_IXmlSerializerDeserializer SerializationProcessor { get; }
    }

    /// <summary>
    /// Child nodes of a tree node
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_ITreeNodeChildNodesCollection : IList<MITEBEX_ITreeNode> { }
}
