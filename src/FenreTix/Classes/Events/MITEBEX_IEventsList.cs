using System.Runtime.InteropServices;

namespace FenreTix.Classes.Events
{
    /// <summary>
    /// Xml serializable list of events
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IEventsList : Xml.MITEBEX_IXmlSerializableDeserializableList<MITEBEX_IEvent> { }
}
