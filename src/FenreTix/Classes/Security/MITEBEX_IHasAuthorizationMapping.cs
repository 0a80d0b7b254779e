/*
 * Declares a read-write AuthorizationMappings property, so callers can both read and replace an
 * object's MITEBEX_IAuthorizationMapping.
 */
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IHasAuthorizationMapping
    { 
        #region Properties

        MITEBEX_IAuthorizationMapping AuthorizationMappings { get;  set;}

        #endregion

    }
}
