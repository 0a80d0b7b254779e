using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche degli oggetti per cui è necessario garantire la corretta autenticazione al database
    /// </summary>
    [ComVisible(true)]
    public interface Due_IEnsureAuthentication
    {
        /// <summary>
        /// Makes sure database authentication is in place before access.
        /// </summary>
        void EnsureAuthentication();
    }
}
