using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche di una transazione
    /// </summary>
    [ComVisible(true)]
    public interface Due_ITransaction : Due_ICommit
    {
        /// <summary>
        /// Il metodo che inizia la transazione
        /// </summary>
        void Begin();
        /// <summary>
        /// Viene richiamato per rollbackare la transazione
        /// </summary>
        void Rollback();
    }
}
