using System.Runtime.InteropServices;

namespace Due.Security
{
    /// <summary>
    /// Same contract as the method in Due_ISecurityManager, without the manager duties.
    /// </summary>
    [ComVisible(true)]
    public interface Due_ISecurityPermissionChecker
    {
        /// <summary>
        /// Verifica se un utente possiede i privilegi su una determinata operazione
        /// </summary>
        /// <param name="operationId">Codice univoco che identifica l'operazione</param>
        /// <param name="userId">Codice univoco che identifica l'utente</param>
        /// <returns>true se l'utente ha i permessi sull'oggetto specificato, false altrimenti</returns>
        bool CheckUserPermission(int operationId, int userId);
    }
}
