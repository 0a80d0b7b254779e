using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche di un oggetto che fà da proxy per un manager globale
    /// </summary>
    /// <typeparam name="T">il tipo di manager pilotato dal proxy</typeparam>
    [ComVisible(true)]
    public interface Due_IGlobalEnvironmentManagerProxy<T> : Due_IManagerProxy<T>
        where T : Due_IBaseManager
    {
        /// <summary>
        /// La chiave di identificazione del manager pilotato
        /// </summary>
        string DrivenManagerIdentificationKey { get; }
    }
}
