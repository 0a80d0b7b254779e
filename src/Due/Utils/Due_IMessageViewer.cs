using System.Collections;
using System.Runtime.InteropServices;

namespace Due.Utils
{
    /// <summary>
    /// Definisce le caratteristiche di un viewer di messaggi
    /// </summary>
    [ComVisible(true)]
    public interface Due_IMessageViewer
    {
        /// <summary>
        /// info carries optional display settings as key-value pairs.
        /// </summary>
        void ShowMessage(string message, Hashtable info);
    }
}
