using System.Runtime.InteropServices;

namespace Due.Data
{
    /// <summary>
    /// Livelli di allerta relativi allo spazio di archiviazione
    /// </summary>
    [ComVisible(true)]
    public enum Due_StorageAlertLevel
    {
        /// <summary>
        /// Ordered by severity, so a higher value means a worse state.
        /// </summary>
        Ok = 0,
        Warning = 1,
        Error = 2
    }
}
