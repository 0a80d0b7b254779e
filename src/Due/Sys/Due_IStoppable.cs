using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche degli oggetti capaci di fermarsi
    /// </summary>
    [ComVisible(true)]
    public interface Due_IStoppable
    {
        /// <summary>
        /// Stops an object that was started.
        /// </summary>
        void Stop();
    }
}
