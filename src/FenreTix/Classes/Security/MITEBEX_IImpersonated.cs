/*
 * Declares one read-only Identity property exposing the MITEBEX_IIdentityProfile associated with
 * an object.
 */
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IImpersonated
    {
        #region Properties

        MITEBEX_IIdentityProfile Identity { get;}

        #endregion
    }

}
