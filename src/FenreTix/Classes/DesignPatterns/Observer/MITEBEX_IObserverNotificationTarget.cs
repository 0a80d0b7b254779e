using System.Runtime.InteropServices;

namespace FenreTix.Classes.DesignPatterns.Observer
{
    /// <summary>
    /// Target of an observer notification
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IObserverNotificationTarget : Xml.MITEBEX_IXmlSerializableDeserializable, Codes.MITEBEX_IHasCode<Codes.MITEBEX_ICode> { }
}
