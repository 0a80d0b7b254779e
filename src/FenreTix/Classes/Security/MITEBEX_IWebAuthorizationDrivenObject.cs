/*
 * Adds to MITEBEX_IAuthorizationDrivenObject a get/set method pair carrying arrays of
 * System.Web.Configuration AuthorizationRule.
 */
using System.Runtime.InteropServices;
using System.Web.Configuration;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IWebAuthorizationDrivenObject :
        MITEBEX_IAuthorizationDrivenObject
    {
        AuthorizationRule[] GetAuthorizationRules();

        void SetAuthorizationRules(AuthorizationRule[] rules); 
    }

}
