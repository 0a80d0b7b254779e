using System.Runtime.InteropServices;

namespace FenreTix.Classes.Security
{
    /// <summary>
    /// Authorization rules of roles
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IRolesAuthorizationsList : MITEBEX_IAuthorizationsList { }
}
