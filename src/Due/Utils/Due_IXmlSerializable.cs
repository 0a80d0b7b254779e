using System.Runtime.InteropServices;
using System.Text;

namespace Due.Utils
{
    /// <summary>
    /// Definisce le caratteristiche di un oggetto serializzabile in Xml
    /// </summary>
    [ComVisible(true)]
    public interface Due_IXmlSerializable
    {
        /// <summary>
        /// Returns a new builder holding the XML; the overload appends it to the given one.
        /// </summary>
        StringBuilder ToXml();
        void ToXml(StringBuilder sb);
    }
}
