/*
 * Declares one evaluation that turns a mapping key and an identity profile into an
 * MITEBEX_AuthorizationAction.
 */
using System.Runtime.InteropServices;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IdentityAuthorizationDrivenObject
    {
        #region Methods

        MITEBEX_AuthorizationAction EvaluateAuthorization(string mappingKey, MITEBEX_IIdentityProfile identity);

        #endregion

    }

}
