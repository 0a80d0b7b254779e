/*
 * Declares a component that subscribes to the XML scripting handlers of an object passed to it.
 */
using System.Runtime.InteropServices;

using FenreTix.Classes.Codes;
using FenreTix.Classes.Events;


using FenreTix.Classes.Security;


namespace FenreTix.Classes.Scripting
{
  [ComVisible(true)]
  public interface MITEBEX_ISubscribeXmlScriptingCapabilities
  {
    /// <summary>
    /// Named scriptEngine but typed as the capabilities interface, so any handler provider can be
    /// passed.
    /// </summary>
    void SubscribeScriptingCapabilities(MITEBEX_IHasXmlScriptingCapabilities scriptEngine);
  }
}
