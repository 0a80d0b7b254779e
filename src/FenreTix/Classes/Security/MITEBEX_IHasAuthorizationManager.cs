/*
 * Declares one read-only property through which an object exposes its
 * MITEBEX_IAuthorizationManager.
 */
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IHasAuthorizationManager
    {
        MITEBEX_IAuthorizationManager AuthorizationManager { get; } 

    }

}
