using System.Runtime.InteropServices;

namespace Due.Utils
{
    /// <summary>
    /// Dichiara le funzionalità per capire se la Gui è occupata, pertanto potrebbe non eseguire altre operazioni
    /// </summary>
    [ComVisible(true)]
    public interface Due_IIsGuiBusy
    {
        /// <summary>
        /// When true, the GUI may not perform further operations.
        /// </summary>
        bool IsGuiBusy { get; set; }
    }
}
