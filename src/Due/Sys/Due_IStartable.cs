using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche degli oggetti avviabili
    /// </summary>
    [ComVisible(true)]
    public interface Due_IStartable
    {
        /// <summary>
        /// Start with no argument; the generic form passes one argument at start.
        /// </summary>
        void Start();
    }

    /// <summary>
    /// Definisce le caratteristiche degli oggetti avviabili e richiede un argomento durante la fase di avvio
    /// </summary>
    [ComVisible(true)]
    public interface Due_IStartable<ArgType>
    {
        void Start(ArgType parameter);
    }
}
