using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche di una transazione
    /// </summary>
    [ComVisible(true)]
    public interface Due_ITransaction<BeginArgumentType, CommitReturnType>: Due_ICommit<CommitReturnType>
    {
        /// <summary>
        /// Il metodo che inizia la transazione
        /// </summary>
        void Begin(BeginArgumentType val);
        /// <summary>
        /// Viene richiamato per rollbackare la transazione
        /// </summary>
        void Rollback();
    }
}
