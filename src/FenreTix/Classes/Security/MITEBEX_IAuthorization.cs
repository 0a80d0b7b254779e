/*
 * Declares a single authorization rule: an entity string used as the primary key, paired with an
 * allow, deny or unspecified action, and able to be XML-serialized and cloned.
 */
using System;

using System.Runtime.InteropServices;

using System.Runtime.Serialization.Formatters.Binary;

using System.Xml.Serialization;
using System.Xml.Schema;

using FenreTix.Classes.Xml;

using FenreTix.Classes.Events;

using FenreTix.Classes.Utils;

using FenreTix.Classes.Globalization;

using FenreTix.Classes.MetaData;

using FenreTix.Classes.DesignPatterns.Adapter;

namespace FenreTix.Classes.Security
{
  [ComVisible(true)]
  public interface MITEBEX_IAuthorization : 
  MITEBEX_IXmlSerializableDeserializable,
  ICloneable
  {
    [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
    MITEBEX_AuthorizationAction AuthorizationAction {get; set;}
    
    [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
    string Entity {get; set;}
    
    /// <summary>
    /// IsAllowed and IsUnspecified are read only and there is no IsDenied; with the enum's three
    /// values, a consistent implementation reports Deny as both being false.
    /// </summary>
    [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
    bool IsAllowed {get;}
    
    [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
    bool IsUnspecified {get;}
  }
}
