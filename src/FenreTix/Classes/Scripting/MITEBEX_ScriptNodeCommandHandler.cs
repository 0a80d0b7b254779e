/*
 * Defines the delegate that runs one XML script node on behalf of an identity and records to an
 * events list.
 */
using System.Runtime.InteropServices;
using System.Xml;

using FenreTix.Classes.Codes;
using FenreTix.Classes.Events;


using FenreTix.Classes.Security;


namespace FenreTix.Classes.Scripting
{
  /// <summary>
  /// Returns nothing, so executionLog is the only output channel the signature offers.
  /// </summary>
  [ComVisible(true)]
  public delegate void MITEBEX_ScriptNodeCommandHandler(MITEBEX_IIdentityProfile identity, XmlNode scriptNode, MITEBEX_IEventsList executionLog);
}
