/*
 * Declares one read-only property through which an implementer exposes a log4net ILog logger.
 */
using FenreTix.Classes;
using FenreTix.Classes.MetaData;
using log4net;

namespace FenreTix.Classes.Log
{
    /// <summary>
    /// MITEBEX_IHasLogManager
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasLogManager
    {
        ILog LogManager { get; }
    }
}
