/*
 * Defines the three-state authorization action and the contract of an object holding per-user and
 * per-role rules. Those rules can be exchanged as an XML document, listed as DataSets, set,
 * queried by state, or read back as an action.
 */
using System.Runtime.InteropServices;

using System.Xml;
using System.Data;


namespace FenreTix.Classes.Security
{
  [ComVisible(true)]
  public enum MITEBEX_AuthorizationAction
  {
    /// <summary>
    /// Members take the default values 0, 1 and 2 in order, which the integer setters on
    /// MITEBEX_IRelationalContentItem depend on.
    /// </summary>
    Deny,
    Allow,
    Unspecified
  }; // MITEBEX_AuthorizationAction




  [ComVisible(true)]
  public interface MITEBEX_IAuthorizationDrivenObject
  {
    /// <summary>
    /// Whole rule set in and out as XML; the user and role methods below act on single entries.
    /// </summary>
    XmlDocument GetAuthorizationRulesXmlDocument();
    void SetAuthorizationRulesXmlDocument(XmlDocument xmlDom);
 
    DataSet GetAllUsersAuthorizationsDataSet();
    DataSet GetAllRolesAuthorizationsDataSet();
 
    void SetUserAuthorization(string username, MITEBEX_AuthorizationAction authorizationAction);
    void SetRoleAuthorization(string role, MITEBEX_AuthorizationAction authorizationAction);
    
    /// <summary>
    /// Allowed, Denied and Unspecified checks split the three enum states into separate yes-or-no
    /// queries.
    /// </summary>
    bool IsRoleAllowed(string role);
    bool IsUserAllowed(string username);
    
    bool IsRoleDenied(string role);
    bool IsUserDenied(string username);
    
    bool IsRoleUnspecified(string role);
    bool IsUserUnspecified(string username);
    
    MITEBEX_AuthorizationAction GetUserAuthorization(string username);
    MITEBEX_AuthorizationAction GetRoleAuthorization(string role);
    
    /// <summary>
    /// Flag form of the setter; the interface does not say which flag wins when more than one is
    /// true.
    /// </summary>
    void SetUserAuthorization(string username, bool isAllowed, bool isDenied, bool isUnspecified);
    void SetRoleAuthorization(string role, bool isAllowed, bool isDenied, bool isUnspecified);
  } // MITEBEX_IAuthorizationDrivenObject
}
