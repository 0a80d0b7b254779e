using System.Runtime.InteropServices;
using Due.Sys;

namespace Due.Security
{
    /// <summary>
    /// Definisce le caratteristiche di un manager per la gestione della sicurezza collegato ad uno security operation mapper
    /// </summary>
    [ComVisible(true)]
    public interface Due_ISecurityMappedManager : Due_ISecurityManager, Due_ISecurityOperationsMapper, Due_IInitialize<string>
    {
        /// <summary>
        /// Verifica se un utente possiede i privilegi su una determinata operazione
        /// </summary>
        /// <param name="operationKey">Chiave univoca che identifica l'operazione (mappabile)</param>
        /// <param name="userId">Codice univoco che identifica l'utente</param>
        /// <returns>true se l'utente ha i permessi sull'oggetto specificato, false altrimenti</returns>
        bool CheckUserPermission(string operationKey, int userId);
    }
}
