using System.Runtime.InteropServices;

namespace FenreTix.Classes.Security
{
    /// <summary>
    /// Object that serializes itself under a given xml tag name
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IHasXmlNodeTagName
    {
        string XmlNodeTagName { get; }
    }
}
