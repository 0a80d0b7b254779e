using System.Runtime.InteropServices;

namespace Due.Security
{
    /// <summary>
    /// Definisce le caratteristiche di un manager per la gestione della sicurezza
    /// </summary>
    [ComVisible(true)]
    public interface Due_ISecurityManager : Due.Sys.Due_IBaseManager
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
