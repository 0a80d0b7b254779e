/*
 * Declares a COM-visible dictionary of reference type handlers keyed by string, with an extra Add
 * that takes only the handler.
 */
using System.Collections.Generic;
using System.Collections;

using System.Runtime.InteropServices;

using System.Runtime.Serialization.Formatters.Binary;

using System.Xml.Serialization;
using System.Xml.Schema;

using FenreTix.Classes.Xml;

using FenreTix.Classes.Events;

using FenreTix.Classes.Utils;

using FenreTix.Classes.Globalization;



namespace FenreTix.Classes.RelationalContents
{
  [ComVisible(true)]
  public interface MITEBEX_IContentItemReferenceTypeHandlersList:
  IDictionary<string, MITEBEX_IContentItemReferenceTypeHandler>
  {
    /// <summary>
    /// Takes no key argument, so the implementation must derive the dictionary key from the handler
    /// itself.
    /// </summary>
    new void Add(MITEBEX_IContentItemReferenceTypeHandler handler);
  };
}
