#region Using

using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

#endregion

namespace FenreTix.Classes.DataSource {
    /// <summary>
    /// Classe base concreta per una libreria di codici da sorgenti db e file system
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_DBFolderDAL : MITEBEX_FolderDAL {

        #region Internal fields
        /// <summary>
        /// Inner database store; every database-side operation is delegated here, while the
        /// file-system side comes from the base class.
        /// </summary>
        private readonly MITEBEX_DbXmlDAL _dbDAL;
        /// <summary>
        /// Starts with defaults, so a never-configured instance reads, writes and deletes on both
        /// stores with the database first.
        /// </summary>
        private MITEBEX_DbFsDALBehaviour _behaviour = new MITEBEX_DbFsDALBehaviour();
        #endregion

        #region Constructors
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="environmentHook">Tutte le informazioni dell'ambiente di esecuzione</param>
        public MITEBEX_DBFolderDAL(MITEBEX_IService environmentHook) : base(environmentHook) {
            // Built after the base constructor has run, so property overrides reached during base
            // construction find this field still null and must tolerate that.
            _dbDAL = new MITEBEX_DbXmlDAL(environmentHook);
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="environmentHook">Tutte le informazioni dell'ambiente di esecuzione</param>
        /// <param name="rbf">Relative Base Folder se sensato, null se la base folder viene determinata diversamente</param>
        /// <param name="repositoryAutoConfigMode">Metodologia di autoconfigurazione della repository</param>
        public MITEBEX_DBFolderDAL(MITEBEX_IService environmentHook, string rbf, MITEBEX_FSDALAutoConfigMode repositoryAutoConfigMode) : base(environmentHook, rbf, repositoryAutoConfigMode) {
            _dbDAL = new MITEBEX_DbXmlDAL(environmentHook);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Comportamento della classe DAL
        /// </summary>
        public MITEBEX_DbFsDALBehaviour Behaviour {
            // The private setter lets only FromXmlNode replace the whole object; callers can still
            // change the flags on the returned instance.
            get { return _behaviour; }
            private set { _behaviour = value; }
        }
        /// <summary>
        /// (DAL base) Connectione stringa da utilizzare con il provider OleDB di ADO.NET 
        /// </summary>
        public string ConnectionString {
            get { return _dbDAL.ConnectionString; }
            set { _dbDAL.ConnectionString = value; }
        }
        /// <summary>
        /// Template di comando SQL che salva i dati xml sovrascrivendoli se già presenti 
        /// </summary>
        public string SaveAllowOverwriteCommand {
            get { return _dbDAL.SaveAllowOverwriteCommand; }
            set { _dbDAL.SaveAllowOverwriteCommand = value; }
        }
        /// <summary>
        /// Template di comando SQL che salva i dati xml sovrascrivendoli se già presenti facendo un backup pre-modifica
        /// </summary>
        public string SaveAllowOverwriteWithBackupCommand {
            get { return _dbDAL.SaveAllowOverwriteWithBackupCommand; }
            set { _dbDAL.SaveAllowOverwriteWithBackupCommand = value; }
        }
        /// <summary>
        /// Template di query di insert che non effettua l'update ma che solleva un errore se sussiste gia nel db
        /// </summary>
        public string SaveDontAllowOverwriteCommand {
            get { return _dbDAL.SaveDontAllowOverwriteCommand; }
            set { _dbDAL.SaveDontAllowOverwriteCommand = value; }
        }
        /// <summary>
        /// Template di query di select che recupera i dati relativi ad un elemento, se l'elemento non esiste la query deve tornare 0 record con lo stesso header
        /// </summary>
        public string LoadCommand {
            get { return _dbDAL.LoadCommand; }
            set { _dbDAL.LoadCommand = value; }
        }
        /// <summary>
        /// Template di query di delete che elimina i dati relativi ad un elemento
        /// </summary>
        public string DeleteCommand {
            get { return _dbDAL.DeleteCommand; }
            set { _dbDAL.DeleteCommand = value; }
        }
        /// <summary>
        /// Template di query di select di tutti i codici presenti
        /// </summary>
        public string GetAllCodesCommand {
            get { return _dbDAL.GetAllCodesCommand; }
            set { _dbDAL.GetAllCodesCommand = value; }
        }
        /// <summary>
        /// Template di query di select atta a determinare se un elemento esiste nel db
        /// </summary>
        public string CheckDataExistenceCommand {
            get { return _dbDAL.CheckDataExistenceCommand; }
            set { _dbDAL.CheckDataExistenceCommand = value; }
        }
        /// <summary>
        /// Template di query di select che serve a determinare se un backup dell'elemento è presente sul db
        /// </summary>
        public string CheckBackupDataExistenceCommand {
            get { return _dbDAL.CheckBackupDataExistenceCommand; }
            set { _dbDAL.CheckBackupDataExistenceCommand = value; }
        }
        /// <summary>
        /// Template di query di select all resources
        /// </summary>
        public string GetAllResourcesCodesCommand {
            get { return _dbDAL.GetAllResourcesCodesCommand; }
            set { _dbDAL.GetAllResourcesCodesCommand = value; }
        }
        /// <summary>
        /// Template di query di select di tutti i backup del codice dato
        /// </summary>
        public string GetAllBackupCodesCommand {
            get { return _dbDAL.GetAllBackupCodesCommand; }
            set { _dbDAL.GetAllBackupCodesCommand = value; }
        }
        /// <summary>
        /// Template di query di select che recupera i dati xml relativi ad un back-up
        /// </summary>
        public string LoadBackupDataCommand {
            get { return _dbDAL.LoadBackupDataCommand; }
            set { _dbDAL.LoadBackupDataCommand = value; }
        }
        /// <summary>
        /// Template di query di delete che elimina i dati relativi ad un back-up
        /// </summary>
        public string DeleteBackupDataCommand {
            get { return _dbDAL.DeleteBackupDataCommand; }
            set { _dbDAL.DeleteBackupDataCommand = value; }
        }
        /// <summary>
        /// Formato della chiave di ricerca di tipo full (Sia db provider che filesystem provider)
        /// </summary>
        public override string FullSearchHandlerKeyFormat {
            // The null check covers calls made while the base constructor is still running, before
            // the database store exists.
            get {
                if (_dbDAL == null) {
                    return base.FullSearchHandlerKeyFormat;
                }
                return _dbDAL.FullSearchHandlerKeyFormat;
            }
            set {
                // Writes go to both stores so the file-system and database searches use the same
                // key format.
                base.FullSearchHandlerKeyFormat = value;
                if (_dbDAL != null) {
                    _dbDAL.FullSearchHandlerKeyFormat = value;
                }
            }
        }
        /// <summary>
        /// Chiave di default del gestore di ricerca di tipo full
        /// </summary>
        public override string DefaultFindBySearchHandlerKey {
            // Same null guard as FullSearchHandlerKeyFormat: before the database store exists, the
            // base value is the only one.
            get {
                if (_dbDAL == null) {
                    return base.DefaultFindBySearchHandlerKey;
                }
                return _dbDAL.DefaultFindBySearchHandlerKey;
            }
            set {
                // Kept in step on both stores so either one resolves the same default handler.
                base.DefaultFindBySearchHandlerKey = value;
                if (_dbDAL != null) {
                    _dbDAL.DefaultFindBySearchHandlerKey = value;
                }
            }
        }
        /// <summary>
        /// Formato della chiave di count di tipo full (Sia db provider che filesystem provider)
        /// </summary>
        public override string FullCountHandlerKeyFormat {
            // Reads come from the database store once it exists; the base value only answers
            // during construction.
            get {
                if (_dbDAL == null) {
                    return base.FullCountHandlerKeyFormat;
                }
                return _dbDAL.FullCountHandlerKeyFormat;
            }
            set {
                // Set on both stores so counts on either side use the same key format.
                base.FullCountHandlerKeyFormat = value;
                if (_dbDAL != null) {
                    _dbDAL.FullCountHandlerKeyFormat = value;
                }
            }
        }
        /// <summary>
        /// Chiave di default del gestore di count di tipo full
        /// </summary>
        public override string DefaultCountBySearchHandlerKey {
            // Falls back to the base value only while the database store is not yet built.
            get {
                if (_dbDAL == null) {
                    return base.DefaultCountBySearchHandlerKey;
                }
                return _dbDAL.DefaultCountBySearchHandlerKey;
            }
            set {
                // Mirrored into the database store so both sides agree on the default count
                // handler.
                base.DefaultCountBySearchHandlerKey = value;
                if (_dbDAL != null) {
                    _dbDAL.DefaultCountBySearchHandlerKey = value;
                }
            }
        }
        #endregion

        #region Inherited methods
        /// <summary>
        /// Ritorna il contenuto di un dato dalla sorgente dati esterna o dal core
        /// </summary>
        /// <param name="key">Codice di riferimento</param>
        /// <param name="identity">Identità che ha richiesto l'operazione</param>
        /// <returns>Il contenuto</returns>
        protected override XmlNode ExecuteLoadData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity) {
            XmlNode toReturn = null;

            // Fallback read: the second store is asked only when the first returns null. With both
            // enabled and database first, a record present in both is always served from the
            // database.
            switch (_behaviour.DataLoadingPrecedence) {
                    case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    if (_behaviour.IsDataLoadingFromDbEnabled) {
                        toReturn = _dbDAL.LoadData(key, identity);
                    }
                    // A null result, whether from a missing record or a disabled store, moves the
                    // read on to the other store.
                    if (toReturn != null) {
                        return toReturn;
                    }
                    if (_behaviour.IsDataLoadingFromFsEnabled) {
                        toReturn = base.ExecuteLoadData(key, identity);
                    }
                    break;
                    case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataLoadingFromFsEnabled) {
                        toReturn = base.ExecuteLoadData(key, identity);
                    }
                    if (toReturn != null) {
                        return toReturn;
                    }
                    if (_behaviour.IsDataLoadingFromDbEnabled) {
                        toReturn = _dbDAL.LoadData(key, identity);
                    }
                    break;
                default:
                    // Raised for any precedence value other than the two handled ones.
                    throw new MITEBEX_InvalidOperationException(634564562, "Unsupported load precedente " + _behaviour.DataLoadingPrecedence);
            }
            // Null when neither enabled store has the record, or when both loading flags are off.
            return toReturn;
        }

        /// <summary>
        /// Salva un dato sulla sorgente dati esterna o sul core
        /// </summary>
        /// <param name="o">Contenuto del salvataggio</param>
        /// <param name="key">Codice di riferimento</param>
        /// <param name="saveMode">Modalità di salvataggio</param>
        /// <param name="identity">Identità che ha richiesto l'operazione</param>
        /// <returns>Codici di backup (Se è stato fatto backup</returns>
        protected override MITEBEX_IBackupCode[] ExecuteSaveData(XmlNode o, MITEBEX_ICode key, MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity) {
            // Unlike loading, saving writes to every enabled store. Precedence only sets the
            // order, and the backup codes from both stores are merged.
            List<MITEBEX_IBackupCode> toReturn = new List<MITEBEX_IBackupCode>();

            switch (_behaviour.DataSavingPrecedence) {
                case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    if (_behaviour.IsDataSavingToDbEnabled) {
                        // If this save throws, the second store is not written, so the first store
                        // listed in the precedence is the only one that can end up changed.
                        toReturn.AddRange(_dbDAL.SaveData(o, key, saveMode, identity));
                    }
                    if (_behaviour.IsDataSavingToFsEnabled) {
                        toReturn.AddRange(base.ExecuteSaveData(o, key, saveMode, identity));
                    }
                    break;
                case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataSavingToFsEnabled) {
                        toReturn.AddRange(base.ExecuteSaveData(o, key, saveMode, identity));
                    }
                    if (_behaviour.IsDataSavingToDbEnabled) {
                        toReturn.AddRange(_dbDAL.SaveData(o, key, saveMode, identity));
                    }
                    break;
                default:
                    throw new MITEBEX_InvalidOperationException(634564533, "Unsupported save precedente " + _behaviour.DataSavingPrecedence);
            }
            // Empty when neither saving flag is on or no store produced backup codes.
            return toReturn.ToArray();
        }

        /// <summary>
        /// Cancella un dato dal core o da una sorgente dati esterna
        /// </summary>
        /// <param name="key">Chiave del dato</param>
        /// <param name="identity">Identità che ha richiesto l'operazione</param>
        protected override void ExecuteDeleteData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity) {
            // Every enabled store is deleted from, in precedence order. Existence is checked first
            // so a store that lacks the record is skipped rather than asked to delete it.
            switch (_behaviour.DataDeletingPrecedence) {
                case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    if (_behaviour.IsDataDeletingToDbEnabled && _dbDAL.CheckDataExistence(key, identity)) {
                        _dbDAL.DeleteData(key, identity);
                    }
                    // This is the file store's own existence check, not the public one that
                    // consults both stores.
                    if (_behaviour.IsDataDeletingToFsEnabled && base.ExecuteCheckDataExistence(key, identity)) {
                        base.ExecuteDeleteData(key, identity);
                    }
                    break;
                case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataDeletingToFsEnabled && base.ExecuteCheckDataExistence(key, identity)) {
                        base.ExecuteDeleteData(key, identity);
                    }
                    if (_behaviour.IsDataDeletingToDbEnabled && _dbDAL.CheckDataExistence(key, identity)) {
                        _dbDAL.DeleteData(key, identity);
                    }
                    break;
                default:
                    // Only the delete precedence is switched on, but the message reports the save
                    // precedence, so it can show a different value from the one that failed.
                    throw new MITEBEX_InvalidOperationException(634564530, "Unsupported delete precedente " + _behaviour.DataSavingPrecedence);
            }
        }

        /// <summary>
        /// Verifica se esiste un dato nel core o su una sorgente dati esterna
        /// </summary>
        /// <param name="key">Chiave del dato</param>
        /// <param name="identity">Identità che ha richiesto l'operazione</param>
        /// <returns>Flag di esistenza</returns>
        protected override bool ExecuteCheckDataExistence(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity) {
            // Follows the loading flags and precedence, not the deleting ones, so existence
            // matches what ExecuteLoadData would find.
            switch (_behaviour.DataLoadingPrecedence) {
                    case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    if (_behaviour.IsDataLoadingFromDbEnabled) {
                        if (_dbDAL.CheckDataExistence(key, identity)) {
                            return true;
                        }
                    }
                    // When database-first fails, the file-system answer is final, true or false.
                    if (_behaviour.IsDataLoadingFromFsEnabled) {
                        return base.ExecuteCheckDataExistence(key, identity);
                    }
                    break;
                    case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataLoadingFromFsEnabled) {
                        if (base.ExecuteCheckDataExistence(key, identity)) {
                            return true;
                        }
                    }
                    if (_behaviour.IsDataLoadingFromDbEnabled) {
                        return _dbDAL.CheckDataExistence(key, identity);
                    }
                    break;
                default:
                    throw new MITEBEX_InvalidOperationException(636564261, "Unsupported data existence check precedence " + _behaviour.DataLoadingPrecedence);
            }
            // Reached only when the first store said no and the second store's loading is
            // disabled, or when both are disabled.
            return false;
        }

        /// <summary>
        /// Ritorna tutti i codici presenti all'interno della repository
        /// </summary>
        /// <returns>Lista di codici</returns>
        protected override MITEBEX_ICode[] ExecuteGetAllKeys() {
            // Keys from both stores are merged. A code stored in both places appears once after
            // GetUniqueValues.
            List<MITEBEX_ICode> toReturn = new List<MITEBEX_ICode>();
            if (_behaviour.IsDataLoadingFromDbEnabled) {
                toReturn.AddRange(_dbDAL.GetAllKeys());
            }
            if (_behaviour.IsDataLoadingFromFsEnabled) {
                toReturn.AddRange(base.ExecuteGetAllKeys());
            }
            return MITEBEX_UtilsCodes.GetUniqueValues(toReturn).ToArray();
        }

        /// <summary>
        /// Inizializza l'istanza da un nodo xml
        /// </summary>
        /// <param name="nodo">Nodo d'inizializzazione</param>
        public override void FromXmlNode(XmlNode nodo) {
            base.FromXmlNode(nodo);
            _dbDAL.FromXmlNode(nodo);
            // Runs after the base and database stores have read the same node. A missing
            // "behaviour" element yields a fresh default instance, meaning both stores with
            // database first.
            Behaviour = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode_Legacy<MITEBEX_DbFsDALBehaviour>(nodo, "behaviour", new MITEBEX_DbFsDALBehaviour());
        }

        /// <summary>
        /// Serializza l'istanza in un sotto nodo di un nodo xml esterno
        /// </summary>
        /// <param name="parentNode">Nodo genitore</param>
        public override void SerializeIntoXmlNode(XmlNode parentNode) {
            base.SerializeIntoXmlNode(parentNode);
            // All three parts are written into the same parent node, matching the single node
            // FromXmlNode reads from.
            _dbDAL.SerializeInfoIntoXmlNode(parentNode);
            ((MITEBEX_IXmlSerializer)SerializationProcessor).SerializeIntoXmlNode_Legacy(parentNode, Behaviour, "behaviour", MITEBEX_TypeSerializationMode.DontSerialize);
        }

        /// <summary>
        /// Ritorna tutti i codici di backup pressenti all'interno della repository
        /// </summary>
        /// <param name="itemKey">Codice di riferimento del dato</param>
        /// <returns>Lista di codici</returns>
        public override MITEBEX_IBackupCode[] GetAllBackupCodes(MITEBEX_IBackupableCode itemKey) {
            // A union of backup codes from every enabled store, with duplicates removed.
            // Precedence does not apply here.
            List<MITEBEX_IBackupCode> toReturn = new List<MITEBEX_IBackupCode>();
            if (_behaviour.IsDataLoadingFromDbEnabled) {
                toReturn.AddRange(_dbDAL.GetAllBackupCodes(itemKey));
            }
            if (_behaviour.IsDataLoadingFromFsEnabled) {
                toReturn.AddRange(base.GetAllBackupCodes(itemKey));
            }
            return MITEBEX_UtilsCodes.GetUniqueValues(toReturn).ToArray();
        }

        /// <summary>
        /// Ritorna il contenuto di bakup di un dato dalla db o filesystem provider
        /// </summary>
        /// <returns>Il contenuto</returns>
        public override XmlNode LoadBackupData(MITEBEX_IBackupCode backupKey) {
            XmlNode toReturn = null;
            switch (_behaviour.DataLoadingPrecedence) {
                    case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    // The existence check comes before the load, so a store without the backup is
                    // skipped rather than asked to load it.
                    if (_behaviour.IsDataLoadingFromDbEnabled && _dbDAL.CheckBackupDataExistence(backupKey)) {
                        toReturn = _dbDAL.LoadBackupData(backupKey);
                    }
                    if (toReturn != null) {
                        return toReturn;
                    }
                    // The base class's existence check is called directly here, so only the file
                    // system is consulted for this step.
                    if (_behaviour.IsDataLoadingFromFsEnabled && base.CheckBackupDataExistence(backupKey)) {
                        toReturn = base.LoadBackupData(backupKey);
                    }
                    break;
                    case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataLoadingFromFsEnabled && base.CheckBackupDataExistence(backupKey)) {
                        toReturn = base.LoadBackupData(backupKey);
                    }
                    if (toReturn != null) {
                        return toReturn;
                    }
                    if (_behaviour.IsDataLoadingFromDbEnabled && _dbDAL.CheckBackupDataExistence(backupKey)) {
                        toReturn = _dbDAL.LoadBackupData(backupKey);
                    }
                    break;
                default:
                    throw new MITEBEX_InvalidOperationException(354564342, "Unsupported load precedente " + _behaviour.DataLoadingPrecedence);
            }
            // Null when neither enabled store holds the backup.
            return toReturn;
        }

        /// <summary>
        /// Cancella il backup del dato dal core o da una sorgente dati esterna
        /// </summary>
        /// <param name="backupKey">Chiave del dato</param>
        public override void DeleteBackupData(MITEBEX_IBackupCode backupKey) {
            // Removes the backup from every enabled store that has it, in the delete precedence
            // order.
            switch (_behaviour.DataDeletingPrecedence) {
                case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    if (_behaviour.IsDataDeletingToDbEnabled && _dbDAL.CheckBackupDataExistence(backupKey)) {
                        _dbDAL.DeleteBackupData(backupKey);
                    }
                    if (_behaviour.IsDataDeletingToFsEnabled && base.CheckBackupDataExistence(backupKey)) {
                        base.DeleteBackupData(backupKey);
                    }
                    break;
                case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataDeletingToFsEnabled && base.CheckBackupDataExistence(backupKey)) {
                        base.DeleteBackupData(backupKey);
                    }
                    if (_behaviour.IsDataDeletingToDbEnabled && _dbDAL.CheckBackupDataExistence(backupKey)) {
                        _dbDAL.DeleteBackupData(backupKey);
                    }
                    break;
                default:
                    // The message reports the save precedence, not the delete precedence the
                    // switch tested.
                    throw new MITEBEX_InvalidOperationException(634513535, "Unsupported delete precedente " + _behaviour.DataSavingPrecedence);
            }
        }

        /// <summary>
        /// (DAL base) Esegue la ricerca vera e propria 
        /// </summary>
        /// <param name="searchHandlerKey">Nome dell'handler di ricerca da utilizzare, se nullo viene utilizzato quello standard</param>
        /// <param name="fullSearchHandlerKey">Nome dell'handler di ricerca completo del provider</param>
        /// <param name="parameters">Parametri di ricerca</param>
        /// <param name="identity">Identità che richiede l'operazione</param>
        /// <returns>Insieme di codici e xmlelement associabile</returns>
        protected override KeyValuePair<MITEBEX_ICode, XmlNode>[] ExecuteFindBySearchHandler(string searchHandlerKey, string fullSearchHandlerKey, IDictionary<string, object> parameters, MITEBEX_IIdentityProfile identity) {
            // Results from both stores are combined and deduplicated. The database hits are added
            // first, whatever the precedence.
            List<KeyValuePair<MITEBEX_ICode, XmlNode>> toReturn = new List<KeyValuePair<MITEBEX_ICode, XmlNode>>();
            if (_behaviour.IsDataLoadingFromDbEnabled) {
                toReturn.AddRange(_dbDAL.FindBySearchHandler(searchHandlerKey, parameters, identity));
            }
            if (_behaviour.IsDataLoadingFromFsEnabled) {
                toReturn.AddRange(base.ExecuteFindBySearchHandler(searchHandlerKey, fullSearchHandlerKey, parameters, identity));
            }
            return MITEBEX_UtilsCodes.GetUniqueValues(toReturn).ToArray();
        }

        /// <summary>
        /// Unlike search, only the store named by the load precedence is counted, with no fallback.
        /// With database first but database loading disabled, the result is 0 even if the file
        /// system holds matches. An unknown precedence also returns 0 instead of throwing.
        /// </summary>
        protected override int ExecuteCountBySearchHandler(string countHandlerKey, string fullCountHandlerKey, IDictionary<string, object> parameters, MITEBEX_IIdentityProfile identity) {
            int count = 0;
            switch (_behaviour.DataLoadingPrecedence) {
                    case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    if (_behaviour.IsDataLoadingFromDbEnabled) {
                        count += _dbDAL.CountBySearchHandler(countHandlerKey, parameters, identity);
                    }
                    break;
                    case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataLoadingFromFsEnabled) {
                        count += base.ExecuteCountBySearchHandler(countHandlerKey, fullCountHandlerKey, parameters, identity);
                    }
                    break;
            }
            return count;
        }
        #endregion
    }
}
