/*
 * Declares one set of authorization rules, split into a user list and a role list. The set can be
 * queried and changed through MITEBEX_IAuthorizationDrivenObject, serialized to XML, cloned, and
 * evaluated against one or many identity profiles.
 */
using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;

using System.Runtime.Serialization.Formatters.Binary;

using System.Xml.Serialization;
using System.Xml.Schema;

using System.Data;

using FenreTix.Classes.Xml;

using FenreTix.Classes.Events;

using FenreTix.Classes.Utils;

using FenreTix.Classes.Codes;
using FenreTix.Classes.Globalization;
using FenreTix.Classes.DataSource;

using FenreTix.Classes.DesignPatterns.Provider;
using FenreTix.Classes.DesignPatterns.Adapter;

using FenreTix.Classes.DesignPatterns.Factory;

namespace FenreTix.Classes.Security
{
  [ComVisible(true)]
  public interface MITEBEX_IAuthorizationSet :
  MITEBEX_IXmlSerializableDeserializable,
  MITEBEX_IAuthorizationDrivenObject,
  ICloneable
  {
    /// <summary>
    /// Both lists are get-only, so callers can change their contents but cannot replace them
    /// through this interface.
    /// </summary>
    MITEBEX_IUsersAuthorizationsList UsersRules {get;}
    MITEBEX_IRolesAuthorizationsList RolesRules {get;}
    
    /// <summary>
    /// Same parameters as the mapping-level method; forceNewValue appears to choose whether an
    /// existing anonymous rule is overwritten.
    /// </summary>
    void EnsureAnonymousUserAuthorization(MITEBEX_AuthorizationAction action, bool forceNewValue);
    
    /// <summary>
    /// Batch form of EvaluateAuthorization, with one action per profile held in a dictionary, or in
    /// a DataSet below.
    /// </summary>
    Dictionary<MITEBEX_IIdentityProfile, MITEBEX_AuthorizationAction> EvaluateAuthorizations(IEnumerable<MITEBEX_IIdentityProfile> identityProfiles);
    
    DataSet EvaluateAuthorizationsAsDataSet(IEnumerable<MITEBEX_IIdentityProfile> identityProfiles);
    
    MITEBEX_AuthorizationAction EvaluateAuthorization(MITEBEX_IIdentityProfile identity);
  }
}
