using System.Runtime.InteropServices;
using Due.Sys;

namespace Due.Utils
{
    /// <summary>
    /// Definisce un buffer manager generico capace di gestire una memoria temporanea da utilizzare per inserire nuovi elementi e prelevarli poi successivamente
    /// </summary>
    /// <typeparam name="ContextType">l'oggetto del contesto di utilizzo (es transazione)</typeparam>
    /// <typeparam name="TargetType">l'oggetto da inserire nel buffer</typeparam>
    /// <typeparam name="CommitReturnType">l'oggetto da restituire</typeparam>
    [ComVisible(true)]
    public interface Due_IBufferManager<ContextType, TargetType, CommitReturnType> : Due_ICommit<ContextType, CommitReturnType>
    {
        /// <summary>
        /// Svuota il buffer manager eventualmente esportando i propri contenuti
        /// </summary>
        /// <param name="context">il il contesto trasferito per la gestione del flush</param>
        void Flush(ContextType context);

        /// <summary>
        /// Invia un nuovo target da aggiungere al buffer
        /// </summary>
        /// <param name="context">il il contesto trasferito per la gestione dell'aggiunta</param>
        /// <param name="target">l'oggetto da aggiungere</param>
        void Add(ContextType context, TargetType target);
    }
}
