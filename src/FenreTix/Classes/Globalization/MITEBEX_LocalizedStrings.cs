/*
 * Stores one string per culture name for a single ID, on top of the XML-serializable property bag.
 * Instances can be filled from an XML node. They can optionally use the first stored value as the
 * bag's default. FromXmlString also accepts plain text and files it under the default culture
 * name.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Globalization
{
  /// <summary>
  /// Defines a list of localized strings (one entry per culture) to be attached to a very same ID
  /// </summary>
  [ComVisible(true)]
  public class MITEBEX_LocalizedStrings : MITEBEX_XmlSerializablePropertyBag
  {
    public MITEBEX_LocalizedStrings(): base() { }
    public MITEBEX_LocalizedStrings(bool sM, string dV) : base(sM, dV) { }
    public MITEBEX_LocalizedStrings(string key, string value) : base(key, value) { }
    public MITEBEX_LocalizedStrings(XmlNode node)
    {
      if (node != null)
        FromXmlNode(node);
    }

    public MITEBEX_LocalizedStrings(XmlNode node, bool fallbackToFirstCulture)
    {
      if (node != null)
        FromXmlNode(node);
      // When fallback is requested, SafeMode is switched on and DefaultValue becomes the entry at
      // index 0 of _internalList. If nothing was read, DefaultValue is null.
      if (fallbackToFirstCulture)
      {
        this.SafeMode = true;
        this.DefaultValue = _internalList != null && _internalList.Count > 0?
          _internalList.Values[0] : null;
      }
    }

    public string DefaultCultureValue
    {
      get { return this[MITEBEX_Utils.DEFAULT_CULTURE_NAME]; }
    }

    /// <summary>
    /// Only text starting with "&lt;" is parsed as XML. For example, "Hello" is added as the value
    /// for DEFAULT_CULTURE_NAME, and null is added the same way.
    /// </summary>
    public override void FromXmlString(string xml, MITEBEX_EncodingXml e)
    {
      //if it is xml, deserialize it
      //else, add it under the default culture
      if (xml != null && xml.StartsWith("<"))
        base.FromXmlString(xml, e);
      else 
        this.Add(MITEBEX_Utils.DEFAULT_CULTURE_NAME, xml);        
    }

    public override string ToString()
    {
      if (this.Count == 0)
        return "Localized string list is empty";
      StringBuilder tmpLocSB = new StringBuilder();
      // Each entry becomes one line in the form "key: value", for example "en-US: Hello".
      foreach (KeyValuePair<string, string> tmpLocPair in _internalList)
      {
        tmpLocSB.Append(tmpLocPair.Key);
        tmpLocSB.Append(": ");
        tmpLocSB.AppendLine(tmpLocPair.Value);
      }
      return tmpLocSB.ToString();
    }
  }
}
