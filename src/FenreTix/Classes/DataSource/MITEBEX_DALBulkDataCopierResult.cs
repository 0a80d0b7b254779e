#region Using

using System;
using System.Runtime.InteropServices;
using FenreTix.Classes.Codes;

#endregion

namespace FenreTix.Classes.DataSource {

    /// <summary>
    /// Risultato relativo alla copia di un singolo elemento tramite MITEBEX_DALBulkDataCopier
    /// </summary>
    [ComVisible(true)]
    public sealed class MITEBEX_DALBulkDataCopierResult {

        #region Constructors
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="code">Codice dell'elemento copiato</param>
        /// <param name="error">Eventuale errore occorso</param>
        public MITEBEX_DALBulkDataCopierResult(MITEBEX_ICode code, Exception error) {
            Code = code;
            Error = error;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Codice dell'elemento copiato
        /// </summary>
        public MITEBEX_ICode Code { get; private set; }
        /// <summary>
        /// Eventuale errore occorso
        /// </summary>
        public Exception Error { get; private set; }
        /// <summary>
        /// Flag di avvenuta corretta copia
        /// </summary>
        public bool IsCorrectlyCopied {
            // A null Error is the only success marker: results built without an exception count as
            // copied.
            get { return Error == null; }
        }
        #endregion
    }
}
