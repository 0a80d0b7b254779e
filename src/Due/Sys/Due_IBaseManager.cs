using System;
using System.Runtime.InteropServices;
using Due.Globalization;
using Due.Utils;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche comuni di tutti i manager
    /// </summary>
    [ComVisible(true)]
    public interface Due_IBaseManager : Due_INotConfigurableManager, Due_IHasSettingsCollection, Due_IDiagnosable, Due_ILocalizedStringProvider, Due_ISettingsRetriever
    {
        /// <summary>
        /// Guid and Key identify a manager instance, for example within a pool.
        /// </summary>
        Guid Guid { get; }
        string Key { get; }
    }
}
