/*
 * Combines a database-backed XML store, held in _dbDAL, with the file store inherited from the
 * base class. It sends loads, saves, deletes, existence checks, key lists, backup operations and
 * searches to one or both stores. The _behaviour object decides, for each kind of operation, which
 * stores are enabled and which one is tried first. Loads and existence checks stop at the first
 * store that answers, saves and deletes run on every enabled store in order, counts use only the
 * first store, and lists from both stores are merged through MITEBEX_UtilsCodes.GetUniqueValues.
 * Configuration for the base store, the database store and the behaviour is read from and written
 * to the same XML node.
 */
#region Inserimenti IDE
#region using

#region Win32
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
#endregion
#region FenreTix
using FenreTix.Classes.Xml;
using FenreTix.Classes.Services;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;
#endregion

#endregion
#endregion

namespace FenreTix.Classes.DataSource
{
    /// <summary>
    /// The class is exposed to COM, so its public properties and methods can be reached by COM
    /// clients as well as by .NET callers.
    /// </summary>
    [ComVisibleAttribute(true)]    
    
    public class MITEBEX_DBFileDAL : MITEBEX_FileDAL
    {
        #region Construtor

        /// <summary>
        /// Both constructors build the inner database store from the same environment hook passed
        /// to the base class, so both stores share one service environment.
        /// </summary>
        public MITEBEX_DBFileDAL(MITEBEX_IService environmentHook) : base(environmentHook)
        {
            _dbDAL = new MITEBEX_DbXmlDAL(environmentHook);
        }

        /// <summary>
        /// The rbf value and the auto-config mode go only to the base file store; the database
        /// store receives just the hook.
        /// </summary>
        public MITEBEX_DBFileDAL(MITEBEX_IService environmentHook, string rbf,
                           MITEBEX_FSDALAutoConfigMode repositoryAutoConfigMode) : base(environmentHook, rbf, repositoryAutoConfigMode)
        {
            _dbDAL = new MITEBEX_DbXmlDAL(environmentHook);
        }
        #endregion

        #region Propriedades



        /// <summary>
        /// This is assigned only in the constructor bodies, which C# runs after the base
        /// constructor has finished, so it is still null while the base constructor runs; the
        /// search-handler properties below check for that case.
        /// </summary>
        readonly MITEBEX_DbXmlDAL _dbDAL;

        /// <summary>
        /// There is no local copy; the value lives in the database store, so reading it returns
        /// whatever that store currently holds.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _dbDAL.ConnectionString;

            }
            set
            {
                _dbDAL.ConnectionString = value;
            }
        }

        /// <summary>
        /// This and the command properties below forward straight to _dbDAL with no null check,
        /// relying on every constructor having assigned it.
        /// </summary>
        public string SaveAllowOverwriteCommand
        {
            get { return _dbDAL.SaveAllowOverwriteCommand; }

            set
            {
                _dbDAL.SaveAllowOverwriteCommand = value;
            }
        }

        public string SaveAllowOverwriteWithBackupCommand
        {
            get { return _dbDAL.SaveAllowOverwriteWithBackupCommand; }

            set
            {
                _dbDAL.SaveAllowOverwriteWithBackupCommand = value;
            }


        }

        #region Search Handlers
        /// <summary>
        /// Before _dbDAL exists, the getter answers from the base store; afterwards it answers from
        /// the database store. The setter writes to the base first and then to the database store
        /// when present, so that after construction both stores hold the same value.
        /// </summary>
        public override string FullSearchHandlerKeyFormat
        {
            get
            {
                if (_dbDAL == null)
                {
                    return base.FullSearchHandlerKeyFormat;
                }
                return _dbDAL.FullSearchHandlerKeyFormat;

            }
            set
            {
                base.FullSearchHandlerKeyFormat = value;

                if (_dbDAL != null)
                {
                    _dbDAL.FullSearchHandlerKeyFormat = value;
                }
            }
        }
        /// <summary>
        /// The getter and setter follow the same fallback and dual-write rule as
        /// FullSearchHandlerKeyFormat.
        /// </summary>
        public override string DefaultFindBySearchHandlerKey
        {
            get
            {
                if (_dbDAL == null)
                {

                    return base.DefaultFindBySearchHandlerKey;
                }
                return _dbDAL.DefaultFindBySearchHandlerKey;

            }
            set
            {
                base.DefaultFindBySearchHandlerKey = value;

                if (_dbDAL != null)
                {
                    _dbDAL.DefaultFindBySearchHandlerKey = value;
                }
            }
        }
        /// <summary>
        /// The getter falls back to the base value until _dbDAL exists, and the setter keeps both
        /// stores in step.
        /// </summary>
        public override string FullCountHandlerKeyFormat
        {
            get
            {

                if (_dbDAL == null)
                {

                    return base.FullCountHandlerKeyFormat;
                }
                return _dbDAL.FullCountHandlerKeyFormat;
            }
            set
            {
                base.FullCountHandlerKeyFormat = value;

                if (_dbDAL != null)
                {
                    _dbDAL.FullCountHandlerKeyFormat = value;
                }
            }
        }
        /// <summary>
        /// The getter and setter follow the same null guard as the other search-handler properties,
        /// keeping the base and database copies equal once both exist.
        /// </summary>
        public override string DefaultCountBySearchHandlerKey
        {
            get
            {

                if (_dbDAL == null)
                {

                    return base.DefaultCountBySearchHandlerKey;
                }
                return _dbDAL.DefaultCountBySearchHandlerKey;
            }
            set
            {
                base.DefaultCountBySearchHandlerKey = value;

                if (_dbDAL != null)
                {
                    _dbDAL.DefaultCountBySearchHandlerKey = value;
                }
            }
        }
        /// <summary>
        /// These properties configure the database store only; the file store in the base class is
        /// unaffected by them.
        /// </summary>
        public string SaveDontAllowOverwriteCommand
        {
            get { return _dbDAL.SaveDontAllowOverwriteCommand; }
            set
            {
                _dbDAL.SaveDontAllowOverwriteCommand = value;
            }
        }

        public string LoadCommand
        {
            get { return _dbDAL.LoadCommand; }
            set
            {
                _dbDAL.LoadCommand = value;
            }
        }

        public string DeleteCommand
        {
            get { return _dbDAL.DeleteCommand; }
            set
            {
                _dbDAL.DeleteCommand = value;
            }
        }

        public string GetAllCodesCommand
        {
            get { return _dbDAL.GetAllCodesCommand; }
            set
            {
                _dbDAL.GetAllCodesCommand = value;
            }
        }

        public string CheckDataExistenceCommand
        {
            get { return _dbDAL.CheckDataExistenceCommand; }
            set
            {
                _dbDAL.CheckDataExistenceCommand = value;
            }
        }
        public string CheckBackupDataExistenceCommand
        {
            get { return _dbDAL.CheckBackupDataExistenceCommand; }
            set
            {
                _dbDAL.CheckBackupDataExistenceCommand = value;
            }
        }

        public string GetAllResourcesCodesCommand
        {
            get { return _dbDAL.GetAllResourcesCodesCommand; }
            set
            {
                _dbDAL.GetAllResourcesCodesCommand = value;
            }
        }

        public string GetAllBackupCodesCommand
        {
            get { return _dbDAL.GetAllBackupCodesCommand; }
            set
            {
                _dbDAL.GetAllBackupCodesCommand = value;
            }
        }
        public string LoadBackupDataCommand
        {
            get { return _dbDAL.LoadBackupDataCommand; }
            set
            {
                _dbDAL.LoadBackupDataCommand = value;
            }
        }

        public string DeleteBackupDataCommand
        {
            get { return _dbDAL.DeleteBackupDataCommand; }
            set
            {
                _dbDAL.DeleteBackupDataCommand = value;
            }
        }

        #endregion

        #endregion

        #region Overrides
        /// <summary>
        /// Tries the preferred store first and returns its node if it is not null; otherwise it
        /// asks the other store. For example, with DbHasPrecedenceOverFs and both stores enabled, a
        /// null result from the database leads to the file store's result. With both stores
        /// disabled, the result is null.
        /// </summary>
        protected override XmlNode ExecuteLoadData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            XmlNode ret = null;

            switch (_behaviour.DataLoadingPrecedence)
            {
                case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    if (_behaviour.IsDataLoadingFromDbEnabled)
                    {

                        ret = _dbDAL.LoadData(key, identity);

                    }
                    // The null test sits outside the enabled test, so a disabled first store
                    // simply falls through to the second with ret still null.
                    if (ret != null)
                    {
                        return ret;
                    }
                    if (_behaviour.IsDataLoadingFromFsEnabled)
                    {
                        ret = base.ExecuteLoadData(key, identity);
                    }
                    break;

                case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataLoadingFromFsEnabled)
                    {

                        ret = base.ExecuteLoadData(key, identity);

                    }
                    if (ret != null)
                    {
                        return ret;
                    }
                    if (_behaviour.IsDataLoadingFromDbEnabled)
                    {
                        ret = _dbDAL.LoadData(key, identity);
                    }
                    break;


                // Any precedence value other than the two handled cases is rejected with an
                // exception instead of loading from neither store.
                default:
                    throw new MITEBEX_InvalidOperationException(634564562,
                                                      "Unsupported load precedente " +
                                                      _behaviour.DataLoadingPrecedence);
            }

            return ret;
        }

        /// <summary>
        /// Unlike loading, saving writes to every enabled store; precedence only sets the order.
        /// The backup codes from both stores are concatenated without removing duplicates. If both
        /// stores are disabled, an empty array is returned. If the first store throws, the
        /// exception stops the method before the second store is written.
        /// </summary>
        protected override MITEBEX_IBackupCode[] ExecuteSaveData(XmlNode o, MITEBEX_ICode key, MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity)
        {

            List<MITEBEX_IBackupCode> ret = new List<MITEBEX_IBackupCode>();



            switch (_behaviour.DataSavingPrecedence)
            {
                case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    if (_behaviour.IsDataSavingToDbEnabled)
                    {
                        ret.AddRange(_dbDAL.SaveData(o, key, saveMode, identity));
                    }
                    if (_behaviour.IsDataSavingToFsEnabled)
                    {
                        ret.AddRange(base.ExecuteSaveData(o, key, saveMode, identity));

                    }
                    break;

                case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataSavingToFsEnabled)
                    {


                        ret.AddRange(base.ExecuteSaveData(o, key, saveMode, identity));
                    }
                    if (_behaviour.IsDataSavingToDbEnabled)
                    {

                        ret.AddRange(_dbDAL.SaveData(o, key, saveMode, identity));

                    }
                    break;


                default:
                    throw new MITEBEX_InvalidOperationException(634564533,
                                                      "Unsupported save precedente " +
                                                      _behaviour.DataSavingPrecedence);
            }

            return ret.ToArray();
        }

        protected override void ExecuteDeleteData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            switch (_behaviour.DataDeletingPrecedence)
            {
                case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:

                    // Each store is checked for existence before its delete is called, so a key
                    // held in only one store is deleted there and skipped in the other.
                    if (_behaviour.IsDataDeletingToDbEnabled && _dbDAL.CheckDataExistence(key, identity))
                    {
                        _dbDAL.DeleteData(key, identity);
                    }

                    // This is the file store's own existence check, not the public one that
                    // consults both stores.
                    if (_behaviour.IsDataDeletingToFsEnabled && base.ExecuteCheckDataExistence(key, identity))
                    {
                        base.ExecuteDeleteData(key, identity);
                    }

                    break;
                case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:

                    // Here the order is reversed: the file store is checked and deleted first,
                    // then the database store.
                    if (_behaviour.IsDataDeletingToFsEnabled && base.ExecuteCheckDataExistence(key, identity))
                    {
                        base.ExecuteDeleteData(key, identity);
                    }

                    if (_behaviour.IsDataDeletingToDbEnabled && _dbDAL.CheckDataExistence(key, identity))
                    {
                        _dbDAL.DeleteData(key, identity);
                    }

                    break;

                default:
                    throw new MITEBEX_InvalidOperationException(634564530,
                                                      "Unsupported delete precedente " +
                                                      _behaviour.DataDeletingPrecedence);
            }
        }

        /// <summary>
        /// Uses the loading precedence and loading flags, not the deleting ones. ExecuteDeleteData
        /// does not call this override; it checks each store separately. With
        /// DbHasPrecedenceOverFs, a key missing from the database is still reported as present when
        /// the enabled file store has it.
        /// </summary>
        protected override bool ExecuteCheckDataExistence(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            switch (_behaviour.DataLoadingPrecedence)
            {
                case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:


                    if (_behaviour.IsDataLoadingFromDbEnabled && _dbDAL.CheckDataExistence(key, identity))
                    {
                        return true;
                    }

                    if (_behaviour.IsDataLoadingFromFsEnabled)
                    {
                        return base.ExecuteCheckDataExistence(key, identity);
                    }

                    // This break is reached only when the second store is disabled, which leads to
                    // the final false.
                    break;
                case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:

                    if (_behaviour.IsDataLoadingFromFsEnabled && base.ExecuteCheckDataExistence(key, identity))
                    {
                        return true;
                    }

                    if (_behaviour.IsDataLoadingFromDbEnabled)
                    {
                        return _dbDAL.CheckDataExistence(key, identity);
                    }

                    break;

                default:
                    throw new MITEBEX_InvalidOperationException(636564261,
                                                      "Unsupported data existence check precedence " +
                                                      _behaviour.DataLoadingPrecedence);
            }


            // This result is also returned when both stores are disabled for loading.
            return false;
        }
        /// <summary>
        /// Keys are gathered from every store enabled for loading, whatever the precedence, with
        /// database keys first. The combined list then goes through
        /// MITEBEX_UtilsCodes.GetUniqueValues before it is returned.
        /// </summary>
        protected override MITEBEX_ICode[] ExecuteGetAllKeys()
        {
            List<MITEBEX_ICode> KeyList = new List<MITEBEX_ICode>();
            if (_behaviour.IsDataLoadingFromDbEnabled)
            {
                KeyList.AddRange(_dbDAL.GetAllKeys());
            }
            if (_behaviour.IsDataLoadingFromFsEnabled)
            {
                KeyList.AddRange(base.ExecuteGetAllKeys());
            }


            return MITEBEX_UtilsCodes.GetUniqueValues(KeyList).ToArray();
        }

        /// <summary>
        /// The same node configures the base store and the database store, so their settings share
        /// one XML element. The behaviour is read last, from the child named "behaviour", and it
        /// replaces the current _behaviour object; a fresh default behaviour object is passed as
        /// the third argument.
        /// </summary>
        public override void FromXmlNode(XmlNode nodo)
        {
            base.FromXmlNode(nodo);
            _dbDAL.FromXmlNode(nodo);
            _behaviour =
                SerializationProcessor.FromParentXmlNode_Legacy(nodo, "behaviour", new MITEBEX_DbFsDALBehaviour());
        }

        /// <summary>
        /// Mirrors FromXmlNode: it writes base settings, then database settings, then the behaviour
        /// under the name "behaviour", all into the same parent node, so a later FromXmlNode on
        /// that node finds each part.
        /// </summary>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {

            base.SerializeIntoXmlNode(parentNode);
            _dbDAL.SerializeInfoIntoXmlNode(parentNode);
            SerializationProcessor.SerializeIntoXmlNode_Legacy(parentNode, Behaviour, "behaviour",
                MITEBEX_TypeSerializationMode.DontSerialize);


        }
        /// <summary>
        /// Like the key list, this merges backup codes from every store enabled for loading,
        /// whatever the precedence, and passes them through GetUniqueValues.
        /// </summary>
        public override MITEBEX_IBackupCode[] GetAllBackupCodes(MITEBEX_IBackupableCode itemKey)
        {

            List<MITEBEX_IBackupCode> ret = new List<MITEBEX_IBackupCode>();

            if (_behaviour.IsDataLoadingFromDbEnabled)
            {
                ret.AddRange(_dbDAL.GetAllBackupCodes(itemKey));
            }
            if (_behaviour.IsDataLoadingFromFsEnabled)
            {
                ret.AddRange(base.GetAllBackupCodes(itemKey));
            }


            return MITEBEX_UtilsCodes.GetUniqueValues(ret).ToArray();
        }

        /// <summary>
        /// Follows the same first-non-null rule as ExecuteLoadData, but each store's
        /// CheckBackupDataExistence must succeed before that store is asked to load. A backup
        /// present in neither enabled store yields null.
        /// </summary>
        public override XmlNode LoadBackupData(MITEBEX_IBackupCode backupKey)
        {
            XmlNode ret = null;

            switch (_behaviour.DataLoadingPrecedence)
            {
                case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    if (_behaviour.IsDataLoadingFromDbEnabled && _dbDAL.CheckBackupDataExistence(backupKey))
                    {

                        ret = _dbDAL.LoadBackupData(backupKey);

                    }
                    if (ret != null)
                    {
                        return ret;
                    }
                    if (_behaviour.IsDataLoadingFromFsEnabled && base.CheckBackupDataExistence(backupKey))
                    {
                        ret = base.LoadBackupData(backupKey);
                    }
                    break;

                case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataLoadingFromFsEnabled && base.CheckBackupDataExistence(backupKey))
                    {

                        ret = base.LoadBackupData(backupKey);

                    }
                    if (ret != null)
                    {
                        return ret;
                    }
                    if (_behaviour.IsDataLoadingFromDbEnabled && _dbDAL.CheckBackupDataExistence(backupKey))
                    {
                        ret = _dbDAL.LoadBackupData(backupKey);
                    }

                    break;

                default:
                    // As in the other switches, an unhandled precedence value throws rather than
                    // returning null.
                    throw new MITEBEX_InvalidOperationException(354564342,
                                                      "Unsupported load precedente " +
                                                      _behaviour.DataLoadingPrecedence);
            }
            return ret;
        }


        /// <summary>
        /// Uses the deleting precedence and deleting flags. Each enabled store deletes the backup
        /// only if that store reports it exists, so a backup held in both stores is removed from
        /// both.
        /// </summary>
        public override void DeleteBackupData(MITEBEX_IBackupCode backupKey)
        {
            switch (_behaviour.DataDeletingPrecedence)
            {
                case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    if (_behaviour.IsDataDeletingToDbEnabled && _dbDAL.CheckBackupDataExistence(backupKey))
                    {
                        _dbDAL.DeleteBackupData(backupKey);
                    }

                    if (_behaviour.IsDataDeletingToFsEnabled && base.CheckBackupDataExistence(backupKey))
                    {
                        base.DeleteBackupData(backupKey);
                    }

                    break;
                case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataDeletingToFsEnabled && base.CheckBackupDataExistence(backupKey))
                    {
                        base.DeleteBackupData(backupKey);
                    }

                    if (_behaviour.IsDataDeletingToDbEnabled && _dbDAL.CheckBackupDataExistence(backupKey))
                    {
                        _dbDAL.DeleteBackupData(backupKey);
                    }

                    break;

                default:
                    throw new MITEBEX_InvalidOperationException(634513535,
                                                      "Unsupported delete precedente " +
                                                      _behaviour.DataDeletingPrecedence);
            }
        }
        /// <summary>
        /// The database store receives only the short handler key, while the base store also
        /// receives fullSearchHandlerKey. Results from both enabled stores are concatenated with
        /// database results first and then passed through GetUniqueValues.
        /// </summary>
        protected override KeyValuePair<MITEBEX_ICode, XmlNode>[] ExecuteFindBySearchHandler(string searchHandlerKey, string fullSearchHandlerKey, IDictionary<String, Object> parameters, MITEBEX_IIdentityProfile identity)
        {

            List<KeyValuePair<MITEBEX_ICode, XmlNode>> retList = new List<KeyValuePair<MITEBEX_ICode, XmlNode>>();


            if (_behaviour.IsDataLoadingFromDbEnabled)
            {
                retList.AddRange(_dbDAL.FindBySearchHandler(searchHandlerKey, parameters, identity));
            }
            if (_behaviour.IsDataLoadingFromFsEnabled)
            {
                retList.AddRange(base.ExecuteFindBySearchHandler(searchHandlerKey, fullSearchHandlerKey, parameters, identity));
            }

            return MITEBEX_UtilsCodes.GetUniqueValues(retList).ToArray();

        }

        /// <summary>
        /// Counts only the store named by the loading precedence; the other store is never
        /// consulted, even when it is enabled. For example, with FsHasPrecedenceOverDb and the file
        /// store disabled, the result is 0 even if the database is enabled. An unlisted precedence
        /// value also returns 0, because this switch has no default case.
        /// </summary>
        protected override int ExecuteCountBySearchHandler(String countHandlerKey, String fullCountHandlerKey, IDictionary<String, Object> parameters, MITEBEX_IIdentityProfile identity)
        {
            int i = 0;

            switch (_behaviour.DataLoadingPrecedence)
            {
                case MITEBEX_DbFsPrecedence.DbHasPrecedenceOverFs:
                    if (_behaviour.IsDataLoadingFromDbEnabled)
                    {
                        i += _dbDAL.CountBySearchHandler(countHandlerKey, parameters, identity);
                    }
                    break;

                case MITEBEX_DbFsPrecedence.FsHasPrecedenceOverDb:
                    if (_behaviour.IsDataLoadingFromFsEnabled)
                    {
                        i += base.ExecuteCountBySearchHandler(countHandlerKey, fullCountHandlerKey, parameters, identity);
                    }
                    break;
            }

            return i;
        }

        
        /// <summary>
        /// A field initializer runs before any constructor body, including the base constructor, so
        /// this default object is available right after construction until FromXmlNode replaces it.
        /// </summary>
        private MITEBEX_DbFsDALBehaviour _behaviour = new MITEBEX_DbFsDALBehaviour();
        /// <summary>
        /// The setter is private, so outside code can change the behaviour only through the
        /// object's own properties or through FromXmlNode; SerializeIntoXmlNode reads it through
        /// this getter.
        /// </summary>
        public MITEBEX_DbFsDALBehaviour Behaviour
        {
            get { return _behaviour; }
            private set { _behaviour = value; }
        }

        #endregion
    }
}   
