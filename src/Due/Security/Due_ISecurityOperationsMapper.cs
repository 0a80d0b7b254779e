using System.Runtime.InteropServices;
using Due.Sys;

namespace Due.Security
{
    /// <summary>
    /// Definisce le caratteristiche di un manager per la gestione della sicurezza
    /// </summary>
    [ComVisible(true)]
    public interface Due_ISecurityOperationsMapper : Due_IBaseManager, Due_IInitialize<string>
    {
        /// <summary>
        /// Inizializza il gestore dei collegamenti alle operazioni di sicurezza a partire dalla chiave impostazioni dei nomi e chiavi di operazioni
        /// </summary>
        /// <param name="settingsKey">Questo è il nome della chiave impostazioni da cui prelevare le chiavi operazioni</param>
        void InitializeFromSettings(string settingsKey);

        /// <summary>
        /// Risolve la traduzione di un dato alias per operazione
        /// </summary>
        /// <param name="operationKey">Questo è l'alias della chiave da risolvere</param>
        /// <param name="defaultValueIfNotFound">Questo è il valore di default da restituire nel caso in cui l'alias non sia reperibile</param>        
        /// <returns>La chiave corrispondente ad una operazione specifica</returns>
        int ResolveKey(string operationKey, int defaultValueIfNotFound);
    }
}
