using System;
using System.Runtime.InteropServices;

namespace Due.Data.Filter
{
    /// <summary>
    /// Argomenti dell'evento di richiesta di esecuzione della ricerca
    /// </summary>
    [ComVisible(true)]
    public class Due_SearchExecuteArgs : EventArgs
    {
    }
}
