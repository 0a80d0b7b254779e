/*
 * Declares how a component publishes its XML scripting commands, as a sorted list from string key
 * to handler delegate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using FenreTix.Classes.Codes;
using FenreTix.Classes.Events;


using FenreTix.Classes.Security;


namespace FenreTix.Classes.Scripting
{
  [ComVisible(true)]
  public interface MITEBEX_IHasXmlScriptingCapabilities
  {
    /// <summary>
    /// SortedList keeps keys in order and rejects a duplicate key on Add, so each key maps to
    /// exactly one handler.
    /// </summary>
    SortedList<string, MITEBEX_ScriptNodeCommandHandler> GetXmlScriptingHandlers();
  }
}
