using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Elenco delle operazioni generiche.
    /// </summary>
    [ComVisible(true)]
    public enum Due_GenericOperations
    {
        /// <summary>
        /// L'operazione verrà eseguita in automatico
        /// </summary>
        Working,

        /// <summary>
        /// Mostra l'icona di riposo (es. non sta facendo niente)
        /// </summary>
        Sleeping,

        /// <summary>
        /// L'operazione è andata in errore
        /// </summary>
        Error,

        /// <summary>
        /// Non c'è nessun errore
        /// </summary>
        Normal,

        /// <summary>
        /// Non è presente nessuna operazione
        /// </summary>
        None,

        /// <summary>
        /// L'operazione è finita con segnalazione di warning
        /// </summary>
        Warning,

        /// <summary>
        /// L'operazione è disabilitata
        /// </summary>
        Disabled,
        /// <summary>
        /// Succeeded sits after Disabled, so any stored numeric values depend on this member order.
        /// </summary>
        Succeeded,
        /// <summary>    /// L'operazione è andata in fatal    /// </summary>
        Fatal,
    }
}
