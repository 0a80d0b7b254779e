using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche di un costruttore ad istruzioni di tipo specifico
    /// </summary>
    /// <typeparam name="ReturnType">tipo restituito al termine della costruzione</typeparam>
    [ComVisible(true)]
    public interface Due_IBuilder<ReturnType>
    {
        /// <summary>
        /// Inizia l'operazione di costruzione
        /// </summary>
        void Start();

        /// <summary>
        /// Termina l'operazione di costruzione
        /// </summary>
        ReturnType End();
    }
}
