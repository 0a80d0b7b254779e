#region Using

using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using FenreTix.Classes.GenericInterfaces;
using System;

#endregion

namespace FenreTix.Classes.DataSource {

    /// <summary>
    /// Comportamento della classe MITEBEX_DBFolderDAL
    /// </summary>
    [ComVisible(true)]
    [Serializable()]
    public class MITEBEX_DbFsDALBehaviour : MITEBEX_IResettable {

        /// <summary>
        /// Costruttore
        /// </summary>
        public MITEBEX_DbFsDALBehaviour() {
            // Defaults are set in a single place, so both constructors and any later Reset call
            // produce the same state.
            Reset();
        }
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="info">Pacchetto d'inizializzazione</param>
        /// <param name="context">Contesto relativo all'inizializzazione da parte del framework di serializzazione</param>
        protected MITEBEX_DbFsDALBehaviour(SerializationInfo info, StreamingContext context)
            : this() {
        }

        /// <summary>
        /// Flag di caricamento dati dal db abilitato (default true)
        /// </summary>
        public bool IsDataLoadingFromDbEnabled { get; set; }
        /// <summary>
        /// Flag di salvataggio dati sul db abilitato (default true)
        /// </summary>
        public bool IsDataSavingToDbEnabled { get; set; }
        /// <summary>
        /// Flag di cancellazione dati dal db abilitato (default true)
        /// </summary>
        public bool IsDataDeletingToDbEnabled { get; set; }
        /// <summary>
        /// Flag di caricamento dati dal filesystem abilitato (default true)
        /// </summary>
        public bool IsDataLoadingFromFsEnabled { get; set; }
        /// <summary>
        /// Flag di salvataggio dati sul filesystem abilitato (default true)
        /// </summary>
        public bool IsDataSavingToFsEnabled { get; set; }
        /// <summary>
        /// Flag di cancellazione dati dal filesystem abilitato (default true)
        /// </summary>
        public bool IsDataDeletingToFsEnabled { get; set; }
        /// <summary>
        /// Flag di precedenza in caso di salvataggio (default database have before filesystem)
        /// </summary>
        public MITEBEX_DbFsPrecedence DataSavingPrecedence { get; set; }
        /// <summary>
        /// Flag di precedenza in caso di caricamento (default database have before filesystem)
        /// </summary>
        public MITEBEX_DbFsPrecedence DataLoadingPrecedence { get; set; }
        /// <summary>
        /// Flag di precedenza in caso di cancellazione (default database have before filesystem)
        /// </summary>
        public MITEBEX_DbFsPrecedence DataDeletingPrecedence { get; set; }

        #region Public methods

        /// <summary>
        /// Resetta l'istanza ai valori di default
        /// </summary>
        public void Reset() {
            // Defaults: every operation is enabled on both stores, and the database comes first
            // for loading, saving and deleting.
            IsDataLoadingFromDbEnabled = true;
            IsDataLoadingFromFsEnabled = true;
            DataLoadingPrecedence = MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs;
            IsDataSavingToDbEnabled = true;
            IsDataSavingToFsEnabled = true;
            DataSavingPrecedence = MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs;
            IsDataDeletingToDbEnabled = true;
            IsDataDeletingToFsEnabled = true;
            DataDeletingPrecedence = MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs;
        }
        #endregion

    }
}
