using System.Collections;
using System.Runtime.InteropServices;
using Due.Events;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche di un oggetto di tipo Probe
    /// </summary>
    [ComVisible(true)]
    public interface Due_IProbe : Due_ICommand<Hashtable>, Due_IHasId<string>
    {
        /// <summary>
        /// Evento di notifica prima dell'attivazione del probe
        /// </summary>
        event System.EventHandler<Due_EventArgs> Executing;
        /// <summary>
        /// Evento di notifica del risultato del probe
        /// </summary>
        event System.EventHandler<Due_ProbeResult> Executed;
    }
}
