/*
 * Declares one parameterless method that returns an MITEBEX_IAuthorizationMapping; implementers
 * decide how that default mapping is built.
 */
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public interface MITEBEX_IDefaultAuthorizationMappingProvider
    { 
        MITEBEX_IAuthorizationMapping GetNewDefaultItemsAuthorizationMapping();
    }

}
