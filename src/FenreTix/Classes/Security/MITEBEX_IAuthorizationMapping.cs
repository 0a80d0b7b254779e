/*
 * Declares a mapping from string keys to authorization sets. It works as an XML-serializable
 * property bag and can be searched into DataSets or arrays of key and set pairs. It adds bulk
 * allow and deny of users and roles under one key, an anonymous-user default, and evaluation of
 * one user with roles, or of many identity profiles, against the set under a key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Xml.Serialization;
using System.Xml.Schema;


using FenreTix.Classes.DataSource;

using FenreTix.Classes.Xml;

using FenreTix.Classes.Utils;

using FenreTix.Classes.Events;

using FenreTix.Classes.Globalization;


using System.Data;


using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.Security
{
  [ComVisible(true)]
  public interface MITEBEX_IAuthorizationMapping :
  MITEBEX_IXmlSerializablePropertyBag<MITEBEX_IAuthorizationSet>,
  MITEBEX_IXmlSerializablePropertyBag<string, MITEBEX_IAuthorizationSet>,
  MITEBEX_Initialize<MITEBEX_IXmlSerializablePropertyBag<MITEBEX_IAuthorizationSet>>,
  MITEBEX_IFindAsDataSetBySearchString,
  MITEBEX_IFindAsDataSet,
  MITEBEX_IFindAsArrayBySearchString<KeyValuePair<string, MITEBEX_IAuthorizationSet>>,
  MITEBEX_IdentityAuthorizationDrivenObject
  {
    bool Contains(string mappingKey);
    /// <summary>
    /// Same parameters as MITEBEX_IAuthorizationSet.EnsureAnonymousUserAuthorization, but it takes
    /// no mapping key, unlike the other methods here.
    /// </summary>
    void EnsureAnonymousUserAuthorization(MITEBEX_AuthorizationAction action, bool forceNewValue);
    
    /// <summary>
    /// Bulk forms accept any IEnumerable of names and apply them under one mapping key.
    /// </summary>
    void AllowUsers(string mappingKey, IEnumerable<string> users);
    void DenyUsers(string mappingKey, IEnumerable<string> users);
    void AllowRoles(string mappingKey, IEnumerable<string> roles);
    void DenyRoles(string mappingKey, IEnumerable<string> roles);
    
    /// <summary>
    /// Receives the user's roles from the caller, so role rules under the key can take part in the
    /// single action returned.
    /// </summary>
    MITEBEX_AuthorizationAction GetUserAuthorization(string mappingKey, string username, IEnumerable<string> userRoles);
    
    /// <summary>
    /// Evaluates many identities at once, with each profile as a dictionary key mapped to its
    /// action; the DataSet form returns the same result as a table.
    /// </summary>
    Dictionary<MITEBEX_IIdentityProfile, MITEBEX_AuthorizationAction> EvaluateAuthorizations(string mappingKey, IEnumerable<MITEBEX_IIdentityProfile> identityProfiles);
    DataSet EvaluateAuthorizationsAsDataSet(string mappingKey, IEnumerable<MITEBEX_IIdentityProfile> identityProfiles);
  }
}
