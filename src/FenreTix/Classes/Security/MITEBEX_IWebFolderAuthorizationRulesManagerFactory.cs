/*
 * Declares a factory that builds an MITEBEX_IWebFolderAuthorizationRulesManager from an
 * MITEBEX_ICode key; how the key selects the manager is left to implementers.
 */
using System.Runtime.InteropServices;
using FenreTix.Classes.Codes; 

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IWebFolderAuthorizationRulesManagerFactory
    {
        MITEBEX_IWebFolderAuthorizationRulesManager GetNewWebSecurityManager(MITEBEX_ICode key);
    }

}
