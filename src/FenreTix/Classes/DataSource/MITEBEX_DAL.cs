using System;
using System.Collections.Generic;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using System.IO;
using System.Data;
using FenreTix.Classes.DesignPatterns.Adapter;

namespace FenreTix.Classes.DataSource {
    /// <summary>
    /// Generic class which models a Data Access Layer
    /// </summary>
    /// <remarks>
    /// This class provides diagnostic capabilities that can be enabled enabling the
    /// <a href="http://logging.apache.org/log4net">Apache Log4Net</a> library.
    /// </remarks>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class MITEBEX_DAL : MITEBEX_ReadOnlyDAL, MITEBEX_IDAL {

        #region logging members

        /// <summary>
        /// The logger reference
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MITEBEX_DAL));

        #endregion

        #region serialization fields

        /// <summary>
        /// Tag names under which the handler key settings are read and written; renaming one makes
        /// previously stored settings fall back to their defaults.
        /// </summary>
        private const string _fullSearchHandlerKeyFormatTagName = "fullSearchHandlerKeyFormat";
        /// <summary>
        /// With "{0}" the full key equals the handler key itself, e.g. "FindBySearchString" stays
        /// "FindBySearchString".
        /// </summary>
        private const string _defaultFullSearchHandlerKeyFormat = "{0}";
        private const string _defaultFindBySearchHandlerKeyTagName = "defaultFindBySearchHandlerKey";
        private const string _fullCountHandlerKeyFormatTagName = "fullCountHandlerKeyFormat";
        private const string _defaultFullCountHandlerKeyFormat = "{0}";
        private const string _defaultCountBySearchHandlerKeyTagName = "defaultCountBySearchHandlerKey";

        #endregion

        /// <param name="environmentHook">A reference to the hooked environment</param>
        public MITEBEX_DAL(MITEBEX_IService environmentHook)
            : base(environmentHook) {

            // The handler key settings get the same defaults FromXmlNode falls back to.
            this.FullSearchHandlerKeyFormat = _defaultFullSearchHandlerKeyFormat;
            this.DefaultFindBySearchHandlerKey = "FindBySearchString";
            this.FullCountHandlerKeyFormat = _defaultFullCountHandlerKeyFormat;
            this.DefaultCountBySearchHandlerKey = "CountBySearchString";

        }

        #region properties

        /// <summary>
        /// Represents the format used to produce the full search handler keys
        /// </summary>
        /// <remarks>
        /// The full search keys contain the key of the search handler, concatenated
        /// with the current expression culture. The hook class will re-map the key, inserting
        /// in the FullSearchHandlerKeyFormat the placeholder "{0}" where the search handler key
        /// is supposed to be
        /// </remarks>
        public virtual string FullSearchHandlerKeyFormat { get; set; }

        /// <summary>
        /// Represents the search handler key that must be used when the client executes a generic find by search command without
        /// specifying a custom search handler key.
        /// </summary>
        /// <remarks>
        /// This value is expressed in ComponentLibrary's standard search key convention: "CommandKeyword_AdditionalAddress"
        /// </remarks>
        public virtual string DefaultFindBySearchHandlerKey { get; set; }

        /// <summary>
        /// Represents the format used to produce the full count handler keys
        /// </summary>
        /// <remarks>
        /// The full count keys contain the key of the count handler, concatenated
        /// with the current expression culture. The hook class will re-map the key, inserting
        /// in the FullCountHandlerKeyFormat the placeholder "{0}" where the count handler key
        /// is supposed to be
        /// </remarks>
        public virtual string FullCountHandlerKeyFormat { get; set; }

        /// <summary>
        /// Represents the count handler key that must be used when the client executes a generic coount by search command without
        /// specifying a custom search handler key.
        /// </summary>
        /// <remarks>
        /// This value is expressed in ComponentLibrary's standard search key convention: "CommandKeyword_AdditionalAddress"
        /// </remarks>
        public virtual string DefaultCountBySearchHandlerKey { get; set; }

        #endregion

        #region serialization handling

        /// <summary>
        /// The base state is read first, then each handler key setting, each falling back to the
        /// same default the constructor uses when its tag is absent.
        /// </summary>
        public override void FromXmlNode(XmlNode nodo) {

            base.FromXmlNode(nodo);

            //full search handler key format
            this.FullSearchHandlerKeyFormat =
                this.SerializationProcessor.FromParentXmlNode_String(nodo,
                                                                     _fullSearchHandlerKeyFormatTagName,
                                                                     _defaultFullSearchHandlerKeyFormat);
            //default find by search handler key
            this.DefaultFindBySearchHandlerKey =
                this.SerializationProcessor.FromParentXmlNode_String(nodo,
                                                                     _defaultFindBySearchHandlerKeyTagName,
                                                                     "FindBySearchString");
            //full count handler key format
            this.FullCountHandlerKeyFormat =
                this.SerializationProcessor.FromParentXmlNode_String(nodo,
                                                                     _fullCountHandlerKeyFormatTagName,
                                                                     _defaultFullCountHandlerKeyFormat);
            //default count by search handler key
            this.DefaultCountBySearchHandlerKey =
               this.SerializationProcessor.FromParentXmlNode_String(nodo,
                                                                    _defaultCountBySearchHandlerKeyTagName,
                                                                    "CountBySearchString");

        }

        /// <summary>
        /// Writes the four handler key settings under their tag names so that FromXmlNode can read
        /// them back.
        /// </summary>
        public virtual void SerializeInfoIntoXmlNode(XmlNode parentNode) {

            //full search handler key format
            this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                         this.FullSearchHandlerKeyFormat,
                                                         _fullSearchHandlerKeyFormatTagName,
                                                         MITEBEX_TypeSerializationMode.DontSerialize);
            //default find by search handler key
            this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                         this.DefaultFindBySearchHandlerKey,
                                                         _defaultFindBySearchHandlerKeyTagName,
                                                         MITEBEX_TypeSerializationMode.DontSerialize);
            //full count handler key format
            this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                         this.FullCountHandlerKeyFormat,
                                                         _fullCountHandlerKeyFormatTagName,
                                                         MITEBEX_TypeSerializationMode.DontSerialize);
            //default count by search handler key
            this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                         this.DefaultCountBySearchHandlerKey,
                                                         _defaultCountBySearchHandlerKeyTagName,
                                                         MITEBEX_TypeSerializationMode.DontSerialize);
        }


        #endregion


        #region events and event hooking mechanisms

        #region implementation event invocation

        /// <summary>
        /// Only a null key is refused here; the identity is not inspected, so overrides that add
        /// rules by identity should still return false for a null key.
        /// </summary>
        public virtual bool CheckIfDataSaveIsAllowed(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity) {

            if (key == null) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Order is fixed: permission check, DataSaving, the concrete save, then DataSaved. If the
        /// concrete save throws, DataSaved is not raised.
        /// </summary>
        public MITEBEX_IBackupCode[] SaveData(XmlNode target, MITEBEX_ICode key, MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity) {

            if (!CheckIfDataSaveIsAllowed(key, identity)) {
                // The parameter named in the exception is "target" although the refusal comes from
                // the key or identity check.
                throw new MITEBEX_ArgumentException(1019, "The given object cannot be saved !", "target");
            }

            this.PreSaveData(target, key, saveMode, identity);

            MITEBEX_IBackupCode[] backupKeysArray = this.ExecuteSaveData(target, key, saveMode, identity);

            this.PostSaveData(target, key, saveMode, identity);

            return backupKeysArray;
        }

        /// <summary>
        /// Returns the backup codes produced by the save; SaveData hands them back to the caller
        /// unchanged.
        /// </summary>
        protected abstract MITEBEX_IBackupCode[] ExecuteSaveData(XmlNode o, MITEBEX_ICode key, MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity);

        #endregion

        #region pre data save


        /// <summary>
        /// Any exception thrown by a DataSaving handler stops the save before ExecuteSaveData runs.
        /// </summary>
        protected virtual void PreSaveData(XmlNode o, MITEBEX_ICode key, MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity) {

            if (DataSaving != null) {
                DataSaving(this, new MITEBEX_DataSourceSavingEventArgs(o, key, identity));
            }
        }

        #endregion

        #region post data save


        protected virtual void PostSaveData(XmlNode o, MITEBEX_ICode key, MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity) {

            if (DataSaved != null) {
                DataSaved(this, new MITEBEX_DataSourceSavedEventArgs(o, key, identity));
            }
        }

        #endregion

        #region implementation event invocation


        /// <summary>
        /// Unlike SaveData there is no permission check: DataDeleting, the concrete delete and
        /// DataDeleted always run in this order, and DataDeleted is skipped if the delete throws.
        /// </summary>
        public void DeleteData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity) {

            this.PreDeleteData(key, identity);

            this.ExecuteDeleteData(key, identity);

            this.PostDeleteData(key, identity);
        }

        protected abstract void ExecuteDeleteData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity);

        #endregion


        #region pre data delete

        protected virtual void PreDeleteData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity) {

            if (DataDeleting != null) {
                DataDeleting(this, new MITEBEX_DataSourceDeletingEventArgs(key, identity));
            }
        }

        #endregion

        #region post data delete

        protected virtual void PostDeleteData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity) {

            if (DataDeleted != null) {
                DataDeleted(this, new MITEBEX_DataSourceDeletedEventArgs(key, identity));
            }
        }

        #endregion


        #region implementation event invocation

        /// <summary>
        /// The key goes into the log messages through string concatenation, so a null key is logged
        /// as an empty text rather than failing here.
        /// </summary>
        public bool CheckDataExistence(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity) {

            if (_log.IsDebugEnabled) {
                _log.Debug("Checking existence of data for key " + key);
            }
            this.PreCheckDataExistence(key, identity);

            Boolean found = this.ExecuteCheckDataExistence(key, identity);

            if (!found && _log.IsInfoEnabled) {
                _log.Info("Data not found for key " + key);
            }
            // The result is passed on to DataExistenceChecked and is returned unchanged, so
            // listeners and callers always see the same value.
            this.PostCheckDataExistence(key, found, identity);

            return found;
        }

        protected abstract Boolean ExecuteCheckDataExistence(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity);

        #endregion


        #region pre data existence check

        protected virtual void PreCheckDataExistence(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity) {

            if (DataExistenceChecking != null) {
                DataExistenceChecking(this, new MITEBEX_DataSourceExistenceCheckingEventArgs(key, identity));
            }
        }

        #endregion

        #region post data existence check

        protected virtual void PostCheckDataExistence(MITEBEX_ICode key, bool found, MITEBEX_IIdentityProfile identity) {

            if (DataExistenceChecked != null) {
                DataExistenceChecked(this, new MITEBEX_DataSourceExistenceCheckedEventArgs(key, identity, found));
            }
        }

        #endregion

        /// <summary>
        /// Fired immediately before a user request to check the existence of a data source object
        /// </summary>
        public event EventHandler<MITEBEX_DataSourceExistenceCheckingEventArgs> DataExistenceChecking;

        /// <summary>
        /// Fired immediately after a user request to check the existence of a data source object
        /// </summary>
        public event EventHandler<MITEBEX_DataSourceExistenceCheckedEventArgs> DataExistenceChecked;

        /// <summary>
        /// Fired immediately before a user request to save a data source object
        /// </summary>
        public event EventHandler<MITEBEX_DataSourceSavingEventArgs> DataSaving;

        /// <summary>
        /// Fired immediately after a user request to save a data source object
        /// </summary>
        public event EventHandler<MITEBEX_DataSourceSavedEventArgs> DataSaved;

        /// <summary>
        /// Fired immediately before a user request to delete a data source object
        /// </summary>
        public event EventHandler<MITEBEX_DataSourceDeletingEventArgs> DataDeleting;

        /// <summary>
        /// Fired immediately after a user request to delete a data source object
        /// </summary>
        public event EventHandler<MITEBEX_DataSourceDeletedEventArgs> DataDeleted;

        #endregion

        #region backup operations

        /// <summary>
        /// Each backup is deleted through DeleteBackupData in the order GetAllBackupCodes returns
        /// them; a failure partway through leaves the remaining backups in place.
        /// </summary>
        public void DeleteAllBackups(MITEBEX_IBackupableCode itemKey) {

            MITEBEX_IBackupCode[] codesArray = this.GetAllBackupCodes(itemKey);

            for (int i = 0; i < codesArray.Length; i++) {
                MITEBEX_IBackupCode backupKey = codesArray[i];
                this.DeleteBackupData(backupKey);
            }
        }

        /// <summary>
        /// Loads every backup (through GetBackupDescriptor) to measure it, so the cost grows with
        /// the number and size of the backups.
        /// </summary>
        public MITEBEX_IBackupDescriptor[] GetAllBackupDescriptors(MITEBEX_IBackupableCode itemKey) {

            MITEBEX_IBackupCode[] allBackupCodes = this.GetAllBackupCodes(itemKey);

            List<MITEBEX_IBackupDescriptor> descriptorsList = new List<MITEBEX_IBackupDescriptor>();
            foreach (MITEBEX_IBackupCode backupCode in allBackupCodes) {
                MITEBEX_IBackupDescriptor descriptor = this.GetBackupDescriptor(backupCode);
                descriptorsList.Add(descriptor);
            }

            return descriptorsList.ToArray();
        }

        public DataSet GetAllBackupDescriptorsDataSet(MITEBEX_IBackupableCode itemKey) {

            MITEBEX_IBackupDescriptor[] allBackupDescriptors = this.GetAllBackupDescriptors(itemKey);

            return new MITEBEX_DataAdapter().GetDataSet(allBackupDescriptors);
        }


        /// <summary>
        /// The backup token must be a decimal Int64 holding DateTime ticks; any other token makes
        /// Int64.Parse throw, and a value outside the DateTime tick range makes the DateTime
        /// constructor throw. For example, the token "630822816000000000" maps to 1 January 2000 at
        /// midnight.
        /// </summary>
        public MITEBEX_IBackupDescriptor GetBackupDescriptor(MITEBEX_IBackupCode backupKey) {

            XmlNode backupNode = this.LoadBackupData(backupKey);

            // The size is the character count of the outer XML, not a byte count; a backup that
            // fails to load is reported as size 0 instead of raising an error.
            Int64 backupSize = (backupNode == null) ? 0 : backupNode.OuterXml.Length;
            Int64 backupTimestamp = Int64.Parse(backupKey.BackupToken);
            DateTime backupCreationDate = new DateTime(backupTimestamp);

            return new MITEBEX_BackupDescriptor(backupKey, backupCreationDate, backupSize, this);
        }

        public MITEBEX_IBackupContainer[] GetAllBackupContainers(MITEBEX_IBackupableCode itemKey) {

            MITEBEX_IBackupDescriptor[] allBackupDescriptors = this.GetAllBackupDescriptors(itemKey);

            // The array is created with the concrete element type; assigning any other
            // MITEBEX_IBackupContainer implementation into it would throw
            // ArrayTypeMismatchException.
            MITEBEX_IBackupContainer[] containersArray = new MITEBEX_BackupContainer[allBackupDescriptors.Length];

            for (int i = 0; i < containersArray.Length; i++) {
                containersArray[i] = new MITEBEX_BackupContainer(allBackupDescriptors[i]);
            }

            return containersArray;
        }

        public MITEBEX_IBackupContainer GetBackupContainer(MITEBEX_IBackupCode backupKey) {

            MITEBEX_IBackupDescriptor backupDescriptor = this.GetBackupDescriptor(backupKey);
            return new MITEBEX_BackupContainer(backupDescriptor);
        }

        public abstract MITEBEX_IBackupCode[] GetAllBackupCodes(MITEBEX_IBackupableCode itemKey);

        public abstract Boolean CheckBackupDataExistence(MITEBEX_IBackupCode backupKey);

        public abstract XmlNode LoadBackupData(MITEBEX_IBackupCode backupKey);

        public abstract void DeleteBackupData(MITEBEX_IBackupCode backupKey);

        #endregion


        #region bulk operations

        /// <summary>
        /// AllKeysArrayGenerating is raised before the concrete lookup and AllKeysArrayGenerated
        /// after it, and the second one receives the same array that is returned.
        /// </summary>
        public MITEBEX_ICode[] GetAllKeys() {

            this.PreGetAllKeys();

            MITEBEX_ICode[] resultSet = this.ExecuteGetAllKeys();

            this.PostGetAllKeys(resultSet);

            return resultSet;
        }

        #region event invokation

        protected virtual void PreGetAllKeys() {

            if (this.AllKeysArrayGenerating != null) {
                // The event is raised with null event arguments, so handlers must not dereference
                // them.
                this.AllKeysArrayGenerating(this, null);
            }
        }

        protected virtual void PostGetAllKeys(MITEBEX_ICode[] resultSet) {

            if (this.AllKeysArrayGenerated != null) {
                this.AllKeysArrayGenerated(this, new MITEBEX_EventArgs<MITEBEX_ICode[]>(resultSet));
            }
        }

        #endregion

        protected abstract MITEBEX_ICode[] ExecuteGetAllKeys();

        #endregion

        #region handled execution

        /// <summary>
        /// The key list is taken once at the start, so items added while the deletion runs are left
        /// untouched. Each deletion raises its own pair of delete events. The count returned is the
        /// number of keys found, not the number of deletions that completed.
        /// </summary>
        public int DeleteAllData(MITEBEX_IIdentityProfile identity) {

            MITEBEX_ICode[] allKeysList = this.GetAllKeys();

            foreach (MITEBEX_ICode dataKey in allKeysList) {
                this.DeleteData(dataKey, identity);
            }

            return allKeysList.Length;
        }

        #endregion

        #region custom handled execution

        /// <summary>
        /// Rejects a null key, a key with no readable content and a null identity before any
        /// formatting takes place; parameters may still be null at this point.
        /// </summary>
        public virtual KeyValuePair<MITEBEX_ICode, XmlNode>[] FindBySearchHandler(String searchHandlerKey, IDictionary<String, Object> parameters, MITEBEX_IIdentityProfile identity) {
            if (searchHandlerKey == null) {
                throw new MITEBEX_ArgumentNullException(23724966, "searchHandlerKey", "Cannot execute a search with a null handler key");
            }
            if (!MITEBEX_Utils.HasReadableContent(searchHandlerKey)) {
                throw new MITEBEX_ArgumentException(23734963, "Cannot execute a search without a valid handler key", "searchHandlerKey");
            }
            if (identity == null) {
                throw new MITEBEX_ArgumentNullException(23734345, "identity", "Cannot execute a search without a valid identity");
            }

            String fullSearchHandlerKey = this.GetFullSearchHandlerKey(searchHandlerKey);

            // Both the raw and the formatted key are passed on so that overrides can match on
            // either form.
            return this.ExecuteFindBySearchHandler(searchHandlerKey, fullSearchHandlerKey, parameters, identity);
        }

        protected virtual KeyValuePair<MITEBEX_ICode, XmlNode>[] ExecuteFindBySearchHandler(String searchHandlerKey, String fullSearchHandlerKey, IDictionary<String, Object> parameters, MITEBEX_IIdentityProfile identity) {
            // Only the default handler is understood here, and the comparison is made on the
            // formatted form of both keys. Any other handler key yields an empty array rather than
            // an error.
            if (fullSearchHandlerKey == this.GetFullSearchHandlerKey(this.DefaultFindBySearchHandlerKey)) {
                List<KeyValuePair<MITEBEX_ICode, XmlNode>> foundNodes = new List<KeyValuePair<MITEBEX_ICode, XmlNode>>();

                //this is a default "find by search string" request
                MITEBEX_StringCode keyCode = new MITEBEX_StringCode(MITEBEX_Utils.SafeCastToString(parameters["Criteria"]));
                // The "Criteria" parameter is used as the item code itself, so at most one match
                // can be returned. parameters must contain that entry or the indexer throws
                // KeyNotFoundException.
                if (this.CheckDataExistence(keyCode, identity)) {
                    XmlNode foundNode = this.LoadData(keyCode, identity);
                    foundNodes.Add(new KeyValuePair<MITEBEX_ICode, XmlNode>(keyCode, foundNode));
                }

                return foundNodes.ToArray();
            }

            return new KeyValuePair<MITEBEX_ICode, XmlNode>[0];
        }

        /// <summary>
        /// String.Format throws when the format contains placeholders beyond {0} or when the format
        /// is null.
        /// </summary>
        public virtual String GetFullSearchHandlerKey(String searchHandlerKey) {

            return String.Format(this.FullSearchHandlerKeyFormat, searchHandlerKey);
        }

        /// <summary>
        /// The identity check reports "countHandlerKey" as its parameter name.
        /// </summary>
        public virtual Int32 CountBySearchHandler(String countHandlerKey, IDictionary<String, Object> parameters, MITEBEX_IIdentityProfile identity) {
            if (countHandlerKey == null) {
                throw new MITEBEX_ArgumentNullException(234566, "countHandlerKey", "Cannot execute a count with a null handler key");
            }
            if (!MITEBEX_Utils.HasReadableContent(countHandlerKey)) {
                throw new MITEBEX_ArgumentNullException(7464963, "Cannot execute a count without a valid handler key", "countHandlerKey");
            }
            if (identity == null) {
                throw new MITEBEX_ArgumentNullException(233445675, "countHandlerKey", "Cannot execute a count without a valid identity");
            }

            String fullCountHandlerKey = this.GetFullCountHandlerKey(countHandlerKey);

            return this.ExecuteCountBySearchHandler(countHandlerKey, fullCountHandlerKey, parameters, identity);
        }

        protected virtual Int32 ExecuteCountBySearchHandler(String countHandlerKey, String fullCountHandlerKey, IDictionary<String, Object> parameters, MITEBEX_IIdentityProfile identity) {
            // Mirrors ExecuteFindBySearchHandler: the result is either 0 or 1 for the default
            // handler and 0 for any other key.
            if (fullCountHandlerKey == this.GetFullCountHandlerKey(this.DefaultCountBySearchHandlerKey)) {

                //this is a default "count by search string" request
                MITEBEX_StringCode keyCode = new MITEBEX_StringCode(MITEBEX_Utils.SafeCastToString(parameters["Criteria"]));
                if (this.CheckDataExistence(keyCode, identity)) {
                    return 1;
                }

                return 0;
            }

            return 0;
        }

        public virtual String GetFullCountHandlerKey(String countHandlerKey) {

            return String.Format(this.FullCountHandlerKeyFormat, countHandlerKey);
        }

        /// <summary>
        /// Scripts are ignored here and null is returned; concrete stores must override this method
        /// to support them.
        /// </summary>
        public virtual Object ExecuteScript(String script, String scriptType, String scriptMode, IDictionary<String, Object> parameters, MITEBEX_IIdentityProfile identity) {
            //non sensible default behaviour
            return null;
        }

        #endregion

        #region resource handling members

        #region events

        /// <summary>
        /// Notified immediately before this object generates the array of all keys
        /// </summary>
        public event EventHandler AllKeysArrayGenerating;

        /// <summary>
        /// Notified immediately after this object has generated the array of all keys
        /// </summary>
        public event EventHandler<MITEBEX_EventArgs<MITEBEX_ICode[]>> AllKeysArrayGenerated;

        #endregion

        #region resource manipulation

        /// <summary>
        /// concrete handling
        /// </summary>
        public abstract MITEBEX_ICode[] GetAllResourcesCodes(MITEBEX_ICode itemCode);

        /// <summary>
        /// concrete handling
        /// </summary>
        public abstract MITEBEX_ICode FindResourceByCode(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode, Boolean generateNewResourceCodeIfNotFound);

        /// <summary>
        /// concrete handling
        /// </summary>
        public abstract MITEBEX_ICode[] SaveResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode, MemoryStream resourceContent);

        /// <summary>
        /// concrete handling
        /// </summary>
        public abstract void DeleteResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode);

        #endregion

        #endregion
    }

}
