using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche di un oggetto che fà da proxy per un manager
    /// </summary>
    /// <typeparam name="T">il tipo di manager pilotato dal proxy</typeparam>
    [ComVisible(true)]
    public interface Due_IManagerProxy<T>
        where T : Due_IBaseManager
    {
        /// <summary>
        /// The manager this proxy forwards to; it must implement Due_IBaseManager.
        /// </summary>
        T DrivenManager { get; }
    }
}
