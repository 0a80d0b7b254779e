/*
 * Declares the same authorization operations as MITEBEX_IAuthorizationDrivenObject, except that
 * every call also takes an MITEBEX_ICode key naming the object whose rules are read or changed.
 * One manager can therefore serve the rules of many keyed objects.
 */
using System.Runtime.InteropServices;
using FenreTix.Classes.Codes;
using System.Data;
using System.Xml;

namespace FenreTix.Classes.Security
{
  [ComVisible(true)]
  public interface MITEBEX_IAuthorizationManager
  {
    /// <summary>
    /// XML exchange of the complete rule set for one key; the per-user and per-role calls below
    /// change single entries under that key.
    /// </summary>
    XmlDocument GetAuthorizationRulesXmlDocument(MITEBEX_ICode key);
    void SetAuthorizationRulesXmlDocument(MITEBEX_ICode key, XmlDocument xml);
    
    DataSet GetAllUsersAuthorizationsDataSet(MITEBEX_ICode key);
    DataSet GetAllRolesAuthorizationsDataSet(MITEBEX_ICode key);
 
    void SetUserAuthorization(MITEBEX_ICode key, string username, MITEBEX_AuthorizationAction authorizationAction);
    void SetRoleAuthorization(MITEBEX_ICode key, string role, MITEBEX_AuthorizationAction authorizationAction);
    
    /// <summary>
    /// Each check tests a single state for one key and name, so a name with no rule is expected to
    /// report as unspecified rather than as allowed or denied.
    /// </summary>
    bool IsRoleAllowed(MITEBEX_ICode key, string role);
    bool IsUserAllowed(MITEBEX_ICode key, string username);
    
    bool IsRoleDenied(MITEBEX_ICode key, string role);
    bool IsUserDenied(MITEBEX_ICode key, string username);
    
    bool IsRoleUnspecified(MITEBEX_ICode key, string role);
    bool IsUserUnspecified(MITEBEX_ICode key, string username);
    
    /// <summary>
    /// Flag forms mirror those on MITEBEX_IAuthorizationDrivenObject; which flag wins when several
    /// are true is left to implementations.
    /// </summary>
    void SetUserAuthorization(MITEBEX_ICode key, string username, bool isAllowed, bool isDenied, bool isUnspecified);
    void SetRoleAuthorization(MITEBEX_ICode key, string role, bool isAllowed, bool isDenied, bool isUnspecified);
    
    MITEBEX_AuthorizationAction GetUserAuthorization(MITEBEX_ICode key, string username);
    MITEBEX_AuthorizationAction GetRoleAuthorization(MITEBEX_ICode key, string role);
  } // MITEBEX_IAuthorizationManager
}
