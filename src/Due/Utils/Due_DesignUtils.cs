using System;
using System.Diagnostics;
using log4net;
using System.Runtime.InteropServices;

namespace Due.Utils {
    /// <summary>
    /// Utilità di utilizzo in fase di disegno
    /// </summary>
    [ComVisible(true)]
    public static class Due_DesignUtils {
        private static log4net.ILog _log = LogManager.GetLogger(typeof(Due_DesignUtils));
        /// <summary>
        /// Computed once, then kept for the life of the process.
        /// </summary>
        private static bool? _isDesignMode = null;

        /// <summary>
        /// Rileva se l'applicazione chiamante è in esecuzione all'interno di designer (es. Visual Studio)
        /// </summary>
        /// <param name="caller">Applicazione chiamante</param>
        /// <returns>true se il contesto è designer</returns>
        public static bool IsDesignMode(object caller) {
            try {
                if(!_isDesignMode.HasValue) {
                    // Exact, case-sensitive match on the process name.
                    _isDesignMode = Process.GetCurrentProcess().ProcessName == "devenv";
                }
                return _isDesignMode.Value;
            }
            catch(Exception exc) {
                _log.Error("IsDesignMode: " + exc, exc);
                // On failure the method answers true and caches nothing, so the next call tries
                // again.
                return true;
            }
        }

    }
}
