/*
 * Maps each culture name to its own nested property bag and uses "c" as the XML tag for inner
 * elements. GetNewKVPInstance supplies a pair made of the default culture name and a new, empty
 * bag.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

using FenreTix.Classes.MetaData;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Globalization
{
  /// <summary>
  /// Maps culture names into key-value-pair lists (XmlSerializablePropertyBag)
  /// </summary>
  [ComVisible(true)]
  public class MITEBEX_LocalizedStringsDictionary : Xml.MITEBEX_XmlSerializablePropertyBag<Xml.MITEBEX_XmlSerializablePropertyBag> 
  {
    protected override KeyValuePair<string, MITEBEX_XmlSerializablePropertyBag> GetNewKVPInstance()
    {
      return new KeyValuePair<string, MITEBEX_XmlSerializablePropertyBag>(MITEBEX_Utils.DEFAULT_CULTURE_NAME,
        new MITEBEX_XmlSerializablePropertyBag());
    }

    public override string GetInnerElementTagName()
    {
      return "c";
    }
  }
}
