using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le costanti di comportamento del manager nel caso in cui si voglia inserire una nuova istanza di manager con la stessa chiave di una già esistente
    /// </summary>
    [ComVisible(true)]
    public enum Due_ManagersPoolBehaviourOnInsert {
        /// <summary>
        /// Overwrite imposta il nuovo manager, sostituendo quello precedente
        /// </summary>
        Overwrite,
        /// <summary>
        /// IgnoreAndDontAdd ignora l'inserimento senza generare eccezioni
        /// </summary>
        IgnoreAndDontAdd,
        /// <summary>
        /// Error genera una eccezione
        /// </summary>
        Error
    };
}
