using System.Runtime.InteropServices;

namespace Due.Utils
{
    /// <summary>
    /// Elenco dei livelli di log che possono essere utilizzati
    /// </summary>
    [ComVisible(true)]
    public enum Due_LogLevels { 
        /// <summary>
        /// Ordered from least to most severe.
        /// </summary>
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    } 
}
