using System.Runtime.InteropServices;
using Due.Events;
using Due.Sys;

namespace Due.Data.Filter
{
    /// <summary>
    /// Definisce le caratteristiche dei slave filters
    /// </summary>
    [ComVisible(true)]
    public interface Due_ISearchCriteriaProvider : Due_IInitialize
    {
        /// <summary>
        /// Si attiva quando viene richiesta la ricerca
        /// </summary>
        event Due_SearchExecuteDelegate SearchExecuting;

        /// <summary>
        /// Descrive se il SearchCriteriaProvider è abilitato
        /// </summary>
        bool IsEnabled { get; set; }
    }

    /// <summary>
    /// Evento di richiesta di esecuzione della ricerca
    /// </summary>
    [ComVisible(true)]
    public delegate void Due_SearchExecuteDelegate(object sender, Due_SearchExecuteArgs e);
}
