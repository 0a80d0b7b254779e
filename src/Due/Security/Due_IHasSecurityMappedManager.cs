using System.Runtime.InteropServices;

namespace Due.Security
{
    /// <summary>
    /// Definisce un oggetto che può accedere al Security Manager
    /// </summary>
    [ComVisible(true)]
    public interface Due_IHasSecurityMappedManager
    {
        /// <summary>
        /// Restituisce il security manager associato
        /// </summary>
        Due_ISecurityMappedManager SecurityManager { get; }
    }
}
