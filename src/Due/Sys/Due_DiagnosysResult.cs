using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le costanti di risposta di una diagnosi
    /// </summary>
    [ComVisible(true)]
    public enum Due_DiagnosysResult
    {
        /// <summary>
        /// La diagnosi è andata in successo
        /// </summary>
        Succeeded,

        /// <summary>
        /// La diagnosi è andata in errore
        /// </summary>
        Failed,

        /// <summary>
        /// La diagnosi non è stata effettuata
        /// </summary>
        NotExecuted
    }
}
