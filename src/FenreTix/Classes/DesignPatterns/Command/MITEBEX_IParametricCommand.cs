using System.Runtime.InteropServices;

namespace FenreTix.Classes.DesignPatterns.Command
{
    /// <summary>
    /// Command with parameters
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IParametricCommand : Xml.MITEBEX_IXmlSerializableDeserializable { }
}
