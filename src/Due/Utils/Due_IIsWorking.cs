using System.Runtime.InteropServices;

namespace Due.Utils
{
    /// <summary>
    /// Dichiara le funzionalità per capire se l'oggetto è occupato nell'eseguire una funzionalità
    /// </summary>
    [ComVisible(true)]
    public interface Due_IIsWorking
    {
        /// <summary>
        /// True while the object is busy performing an operation.
        /// </summary>
        bool IsWorking { get; }
    }
}
