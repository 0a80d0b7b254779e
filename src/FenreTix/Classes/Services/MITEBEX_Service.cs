/*
 * Base for services arranged in a tree. Each instance keeps the parent passed to its constructor
 * and a sorted list of attached children keyed by their codes, and every lookup builds a
 * MITEBEX_ServiceFinder that climbs to the root and then searches down. State is written to XML
 * through SerializationProcessor and is loaded from or saved to a MITEBEX_IDAL source under the
 * service's code. Initialize loads the node for a key, applies it with FromXmlNode and then forces
 * the code back to that key. SaveData can fall back to the parent, SaveDataCascade walks the
 * subtree, and setting DebugMode pushes the flag down to every attached child.
 */
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace FenreTix.Classes.Services {
    [ComVisible(true)]
    public abstract class MITEBEX_Service : MITEBEX_XmlSerializableDeserializable, MITEBEX_IService, MITEBEX_IHasSerializatioDeserializationDataSource {
        /// <summary>
        /// Set once in the constructor and never changed. A null value makes this service a root,
        /// which is where ServiceFinder stops climbing.
        /// </summary>
        private readonly MITEBEX_IService _parent;
        /// <summary>
        /// Child element names used by both SerializeIntoXmlNode and FromXmlNode. Renaming one
        /// means XML written with the old name is no longer read back for that value.
        /// </summary>
        private const string _codeTagName = "code";
        private const string _subSystemsListTagName = "subSystems";
        private const string _enabledTagName = "enabled";
        /// <summary>
        /// Stored here and also copied onto every attached child by setDebugModeState.
        /// </summary>
        private bool _debugMode;
        private const string _debugModeTagName = "debugMode";
        private bool _designMode;
        private const string _designModeTagName = "designMode";
        /// <summary>
        /// Only stored, serialized and read back. No code shown here changes behaviour based on it.
        /// </summary>
        private bool _safeExecutionModeState;
        private const string _safeExecutionModeStateTagName = "safeExecutionModeState";
        private const string _nameTagName = "name";

        /// <summary>
        /// Gets the human readable name for the service. Used by log methods.
        /// </summary>
        public abstract string Name { get; }

        #region Creator

        /// <summary>
        /// The code gets generated in base class for every service istance.
        /// </summary>
        private MITEBEX_StringCode _code = new MITEBEX_StringCode(Classes.Utils.MITEBEX_Utils.GetNewUniqueDateTimeTicksString());

        /// <summary>
        /// The optional reference to the creator.
        /// </summary>
        private MITEBEX_IHasCode<MITEBEX_ICode> _creator;
        #endregion Creator

        #region Connections

        /// <summary>
        /// All the services in the "_servicesList" are addessed using a key, that will be unique usually in a scope level ( Children map from service may have the same Keys values )
        /// </summary>
        private readonly SortedList<MITEBEX_ICode, MITEBEX_IService> _servicesList = new SortedList<MITEBEX_ICode, MITEBEX_IService>();

        /// <summary>
        /// Enable / Disable the service for external usage. Design Time and execution are not affected by this property.
        /// </summary>
        private bool _enabled = true;

        /// <summary>
        /// The datasource providing data during initialization. Note: It's totally optional, shared, in specifc contexts and maybe unavailable
        /// </summary>
        private MITEBEX_IDAL _source;
        #endregion Connections

        #region Security

        /// <summary>
        /// The identity for security access. The base class creates a SuperAdministrator identity.
        /// </summary>
        private readonly MITEBEX_IIdentityProfile _identity = MITEBEX_IdentityProfile.CreateSuperAdministrator();
        #endregion Security

        /// <summary>
        /// Element name for the fallback flag, written and read like the other tag names above.
        /// </summary>
        private const string _saveDataWillFallbackToParentSubSystemIfCantSaveTagName = "saveDataWillFallbackToParentSubSystemIfCantSave";

        /// <summary>
        /// Static, so one logger is shared by every service instance and every derived type.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MITEBEX_Service));

        /// <summary>
        /// A null parent is allowed and makes this instance a root of the tree.
        /// </summary>
        protected MITEBEX_Service(MITEBEX_IService parent) {
            if (_log.IsDebugEnabled)
                _log.Debug("Allocating " + this + "...");

            _parent = parent;
            // Reset is virtual, so a derived override runs here before the derived constructor's
            // own body has run.
            Reset();
        }

        /// <summary>
        /// If the current datasource doesn't allow saving operations, with theis true the system will save on the the parentsubsystem if the subsytem allows it
        /// </summary>
        public bool SaveDataWillFallbackToParentSubSystemIfCantSave {
            // Defaults to false, so SaveData throws instead of delegating to the parent unless
            // this is set or read back as true from XML.
            get;
            set;
        }

        #region Security

        /// <summary>
        /// Always the super-administrator profile built when the field is initialized. CanSave and
        /// CanLoad check with this identity, not with the identity passed to the save or load call.
        /// </summary>
        public MITEBEX_IIdentityProfile Identity {
            get {
                return (_identity);
            }
        }
        #endregion Security

        #region Connections

        public MITEBEX_IService Parent {
            get {
                return _parent;
            }
        }

        /// <summary>
        /// True for a root service.
        /// </summary>
        public bool ParentServiceIsAnonymous {
            get {
                return _parent == null;
            }
        }
        #endregion Connections

        #region Creator
        public MITEBEX_IHasCode<MITEBEX_ICode> Creator {
            get {
                return _creator;
            }
            set {
                _creator = value;
            }
        }

        /// <summary>
        /// True until a creator is assigned. Nothing in this class reads the creator.
        /// </summary>
        public bool CreatorIsAnonymous {
            get {
                return _creator == null;
            }
        }
        #endregion Creator

        #region Services
        /// <summary>
        /// Returns a new array, so callers can keep it while children are attached or detached
        /// later. Elements come in the SortedList's key order, which is also the order in which
        /// ServiceFinder searches children.
        /// </summary>
        public MITEBEX_IService[] GetAttachedServices() {
            var ss = new MITEBEX_IService[this._servicesList.Count];

            int i = 0;

            foreach (var kvp in this._servicesList) {
                ss[i] = kvp.Value;
                i++;
            }

            return (ss);
        }

        /// <summary>
        /// Children are keyed by the code they have at attach time. A duplicate code throws 644 and
        /// leaves the list unchanged.
        /// </summary>
        public virtual void Attach(MITEBEX_IService s) {
            if (s == null)
                throw new MITEBEX_ArgumentNullException(643, "Unable to attach a null Service reference to " + this.Name);
            var key = s.Code;

            if (_servicesList.ContainsKey(s.Code)) {
                throw new MITEBEX_Exception(644, String.Format("'{0}' already contains a '{1}' reference with the same code '{2}'", this.Name, s.Name, key));
            }

            _servicesList.Add(key, s);

            _log.InfoFormat("Attached {0} with CodeString {1} to {2}", s.Name, s.Code, this.Name);
        }

        /// <summary>
        /// Looks the child up by its current Code. If that code changed after Attach, the old entry
        /// is not found and nothing is removed.
        /// </summary>
        public virtual void Detach(MITEBEX_IService s) {
            if (s == null)
                throw new MITEBEX_ArgumentNullException(645, "Unable to deattach a null Service reference from " + this.Name);

            Detach(s.Code);
        }

        /// <summary>
        /// A key that is not present is a silent no-op: no exception and no log entry.
        /// </summary>
        public virtual void Detach(MITEBEX_ICode c) {
            if (c == null)
                throw new MITEBEX_ArgumentNullException(647, "Unable to detach a Service reference using an invalid key String from " + this.Name);

            if (!_servicesList.ContainsKey(c))
                return;

            _servicesList.Remove(c);

            _log.InfoFormat("Detached {0} from {1}", c, this.Name);
        }

        /// <summary>
        /// Search a child service using the given code
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public MITEBEX_IService FindService(MITEBEX_ICode c) {
            // Each call uses a new finder, so its step counter (default limit 100) and timer
            // (default 100000 ms) start fresh. The finder checks this service, climbs to the root
            // and then searches depth first. The result can therefore be this service, an ancestor
            // or any node elsewhere in the tree, not only a child.
            return new MITEBEX_ServiceFinder().FindService(this, c);
        }

        /// <summary>
        /// Search a child service using the given code
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public MITEBEX_IService FindService(string c) {
            // The string is wrapped in a MITEBEX_StringCode, so the match compares Code.Value with
            // this text.
            return new MITEBEX_ServiceFinder().FindService(this, c);
        }

        /// <summary>
        /// Search a child service using the given type
        /// </summary>
        /// <returns></returns>
        public T FindService<T>() where T : Classes.Services.MITEBEX_IService {
            // Delegates to the Type overload and casts the result. A null result from the search
            // casts to null when T is a reference type.
            return (T)(FindService(typeof(T)));
        }

        /// <summary>
        /// Search a child service using the given type
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public MITEBEX_IService FindService(Type t) {
            // Matches by AssignableClassAssemblyQualifiedName, so a service whose type relates to
            // t through MITEBEX_UtilsReflection is also accepted, not only an exact type.
            return new MITEBEX_ServiceFinder().FindService(this, t);
        }

        /// <summary>
        /// Search a child service using the given predicate
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public MITEBEX_IService FindService(System.Predicate<MITEBEX_IService> match) {
            // The predicate is called once for each node the finder visits.
            return new MITEBEX_ServiceFinder().FindService(this, match);
        }
        #endregion Services

        #region Explicit: MITEBEX_Xml.MITEBEX_IValid

        /// <summary>
        /// The base class always reports valid; derived services may override this.
        /// </summary>
        public virtual bool IsValid {
            get {
                return true;
            }
        }
        #endregion Explicit: MITEBEX_Xml.MITEBEX_IValid

        #region IEnabled

        /// <summary>
        /// Only stored, serialized and read back. Attach, FindService and saving do not check it.
        /// </summary>
        public bool Enabled {
            get {
                return _enabled;
            }
            set {
                _enabled = value;
            }
        }
        #endregion IEnabled

        #region IReset

        /// <summary>
        /// Clears only the list of attached children. The code, the flags and the source are kept.
        /// Any failure is wrapped as reset error 1149.
        /// </summary>
        public virtual void Reset() {
            try {
                this._servicesList.Clear();
            } catch (Exception ex) {
                throw new MITEBEX_ResetException(1149, "Error while resetting the service sub system", ex);
            }
        }
        #endregion IReset

        /// <summary>
        /// Also used by the allocation log in the constructor, so a derived Name must not rely on
        /// state that the derived constructor sets.
        /// </summary>
        public override string ToString() {
            return Name;
        }

        #region Serializable

        public override string XmlNodeTagName {
            get {
                return "service";
            }
        }

        /// <summary>
        /// The base part is written first, followed by name, code, flags, the child list and the
        /// fallback flag. Any failure is wrapped as serialization error 1097.
        /// </summary>
        public override void SerializeIntoXmlNode(XmlNode parentNode) {
            try {
                base.SerializeIntoXmlNode(parentNode);
                // Name and the child list are written out, but FromXmlNode does not read them
                // back.
                SerializationProcessor.SerializeIntoXmlNode_String(parentNode, Name, _nameTagName, MITEBEX_TypeSerializationMode.DontSerialize);
                SerializationProcessor.SerializeIntoXmlNode(parentNode, this.Code, _codeTagName, MITEBEX_TypeSerializationMode.DontSerialize);
                SerializationProcessor.SerializeIntoXmlNode(parentNode, _enabled, _enabledTagName, MITEBEX_TypeSerializationMode.DontSerialize);
                SerializationProcessor.SerializeIntoXmlNode(parentNode, _safeExecutionModeState, _safeExecutionModeStateTagName, MITEBEX_TypeSerializationMode.DontSerialize);

                SerializationProcessor.SerializeIntoXmlNode(parentNode, this._servicesList, _subSystemsListTagName, MITEBEX_TypeSerializationMode.DontSerialize);

                SerializationProcessor.SerializeIntoXmlNode(parentNode, _debugMode, _debugModeTagName, MITEBEX_TypeSerializationMode.DontSerialize);
                SerializationProcessor.SerializeIntoXmlNode(parentNode, _designMode, _designModeTagName, MITEBEX_TypeSerializationMode.DontSerialize);

                SerializationProcessor.SerializeIntoXmlNode(parentNode, this.SaveDataWillFallbackToParentSubSystemIfCantSave, _saveDataWillFallbackToParentSubSystemIfCantSaveTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            } catch (Exception ex) {
                throw new MITEBEX_SerializationException(1097, "Unable to serialize the Service", ex);
            }
        }

        /// <summary>
        /// Restores code, enabled, safe-execution, debug, design and fallback values. Attached
        /// children are neither rebuilt nor changed. Failures other than a null node are wrapped as
        /// error 1127.
        /// </summary>
        public override void FromXmlNode(System.Xml.XmlNode nodo) {
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(653, "nodo", "Unable to deserialize because the given xml node is null");
            try {
                _code = this.SerializationProcessor.FromParentXmlNode<MITEBEX_StringCode>(nodo, _code, _codeTagName);
                _enabled = (this.SerializationProcessor.FromParentXmlNode<bool>(nodo, _enabled, _enabledTagName));
                _safeExecutionModeState = (this.SerializationProcessor.FromParentXmlNode<bool>(nodo, _safeExecutionModeState, _safeExecutionModeStateTagName));

                // Assigns the field directly, so unlike the DebugMode setter this does not push
                // the value to the children.
                _debugMode = this.SerializationProcessor.FromParentXmlNode<bool>(nodo, _debugMode, _debugModeTagName);
                _designMode = this.SerializationProcessor.FromParentXmlNode<bool>(nodo, _designMode, _designModeTagName);

                this.SaveDataWillFallbackToParentSubSystemIfCantSave = this.SerializationProcessor.FromParentXmlNode<bool>(nodo, this.SaveDataWillFallbackToParentSubSystemIfCantSave, _saveDataWillFallbackToParentSubSystemIfCantSaveTagName, this.SaveDataWillFallbackToParentSubSystemIfCantSave);
            } catch (Exception ex) {
                throw new MITEBEX_DeserializationException(1127, "Unable to deserialize the Service", ex);
            }
        }
        #endregion Serializable

        #region SafeExecution

        public bool SafeExecutionModeState {
            get {
                return GetSafeExecutionModeState();
            }
            set {
                SetSafeExecutionModeState(value);
            }
        }

        public bool GetSafeExecutionModeState() {
            return _safeExecutionModeState;
        }

        /// <summary>
        /// Returns the value just stored, which is always equal to sem.
        /// </summary>
        public bool SetSafeExecutionModeState(bool sem) {
            _safeExecutionModeState = sem;
            return _safeExecutionModeState;
        }
        #endregion SafeExecution

        #region Debug

        public bool DebugMode {
            get {
                return getDebugModeState();
            }
            set {
                setDebugModeState(value);
            }
        }

        public bool getDebugModeState() {
            return _debugMode;
        }

        /// <summary>
        /// Each child is set through its DebugMode property, so the value spreads through the whole
        /// subtree recursively. The method always returns true.
        /// </summary>
        public bool setDebugModeState(bool s) {
            _debugMode = s;

            foreach (var s1 in this._servicesList)
                s1.Value.DebugMode = s;

            return true;
        }
        #endregion Debug

        #region Design

        /// <summary>
        /// Unlike DebugMode, this is not passed on to attached children.
        /// </summary>
        public bool DesignMode {
            get {
                return _designMode;
            }
            set {
                _designMode = value;
            }
        }
        #endregion Design

        #region MITEBEX_IDataSourceSerializable

        /// <summary>
        /// Validates the key and source, records ds as Source, loads the node stored under k and
        /// applies it through the XML overload. Every failure, including the argument errors 654
        /// and 655, is rethrown wrapped as service error 1176.
        /// </summary>
        public virtual void Initialize(MITEBEX_ICode k, MITEBEX_IDAL ds, MITEBEX_IIdentityProfile identity) {
            try {
                if (k == null)
                    throw new MITEBEX_ArgumentException(654, "Can't initialize the current instance using an empty key");
                if (ds == null)
                    throw new MITEBEX_ArgumentException(655, "Can't initialize the current instance using a null data source");

                _source = ds;

                // Code already equals k while the data is loaded. The XML overload sets it again
                // after FromXmlNode.
                _code = new MITEBEX_StringCode(k.Value);

                var n = ds.LoadData(k, identity);

                this.Initialize(k, n, identity);
            } catch (Exception ex) {
                throw new MITEBEX_ServiceException(1176, this, "Initialization error for key '" + k + "' using datasource " + ds, ex);
            }
        }

        /// <summary>
        /// An XmlDocument is replaced by its root element before FromXmlNode reads child elements
        /// from it.
        /// </summary>
        public void Initialize(MITEBEX_ICode k, System.Xml.XmlNode data, MITEBEX_IIdentityProfile identity) {
            XmlNode d;

            if (data is XmlDocument)
                d = (data as XmlDocument).DocumentElement;
            else
                d = data;

            FromXmlNode(d);

            // Set after FromXmlNode so that the key wins over any code stored in the XML. For
            // example, loading key "A" from XML that holds code "B" leaves Code as "A".
            _code = new MITEBEX_StringCode(k.Value);
        }

        /// <summary>
        /// The initial code comes from a unique ticks string created at field initialization. The
        /// setter stores a new MITEBEX_StringCode built from value.Value rather than the instance
        /// it receives.
        /// </summary>
        public MITEBEX_ICode Code {
            get {
                return _code;
            }
            set {
                if (value == null)
                    throw new MITEBEX_ArgumentNullException(1273, "value", "Cannot set a null code to '" + this + "'");
                _code = new MITEBEX_StringCode(value.Value);
            }
        }

        /// <summary>
        /// Records ds as Source before saving, so later calls to SaveData, CanSave and LoadData use
        /// it. The whole ToXmlNode output is saved under the current Code. Failures are wrapped as
        /// service error 1177.
        /// </summary>
        public virtual void SaveToDataSource(MITEBEX_IDAL ds, MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity) {
            try {
                if (ds == null)
                    throw new MITEBEX_ArgumentException(656, "Can't save the current instance using a null data source");

                _source = ds;

                ds.SaveData(ToXmlNode(), this.Code, saveMode, identity);
            } catch (Exception ex) {
                throw new MITEBEX_ServiceException(1177, this, "Initialization error using datasource=" + ds + ", Save Mode=" + saveMode + ", Identity=" + identity, ex);
            }
        }
        #endregion MITEBEX_IDataSourceSerializable

        #region IHasSerializatioDeserializationDataSource

        public MITEBEX_IDAL Source {
            get {
                return _source;
            }
            set {
                _source = value;
            }
        }

        /// <summary>
        /// Has three outcomes. If CanSave is true, this service is saved to its own Source.
        /// Otherwise, if the fallback flag is set, the parent's SaveData runs, which saves the
        /// parent's own data and may fall back further up. Otherwise error 1221 is thrown. For
        /// example, a child with no source, the flag set and a writable parent leads to the
        /// parent's XML being saved under the parent's code.
        /// </summary>
        public void SaveData(MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity) {
            if (this.CanSave) {
                this.Source.SaveData(this.ToXmlNode(), this.Code, saveMode, identity);
            } else if (this.SaveDataWillFallbackToParentSubSystemIfCantSave) {
                if (this._parent != null)
                    _parent.SaveData(saveMode, identity);
                else
                    throw new MITEBEX_SaveException(1220, this, "Cannot fallback and save the ParentSubSystem data, because the current ParentSubSystem is null");
            } else
                throw new MITEBEX_SaveException(1221, this, "Cannot save the service data for '" + this + "', because the current Source is null");
        }

        /// <summary>
        /// False when there is no Source, or when the source refuses saving for this Code with
        /// this.Identity.
        /// </summary>
        public bool CanSave {
            get {
                if (this.Source == null)
                    return false;
                if (!this.Source.CheckIfDataSaveIsAllowed(this.Code, this.Identity))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Walks the tree in pre-order: this service first, then each child in key order. Only
        /// services whose own CanSave is true are saved, so the parent fallback never applies here.
        /// For example, with a saveable root, a non-saveable child A and a saveable grandchild B
        /// under A, the result is [root, B].
        /// </summary>
        public System.Collections.Generic.List<MITEBEX_IService> SaveDataCascade(MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity) {
            var ss = new List<MITEBEX_IService>();

            if (this.CanSave) {
                this.SaveData(saveMode, identity);
                ss.Add(this);
            }

            foreach (var s in this._servicesList) {
                var l = s.Value.SaveDataCascade(saveMode, identity);
                ss.AddRange(l);
            }

            return ss;
        }

        /// <summary>
        /// Requires a Source already set, for example by an earlier Initialize or SaveToDataSource
        /// call. Without one it throws error 1178.
        /// </summary>
        public void Initialize(MITEBEX_ICode k, MITEBEX_IIdentityProfile identity) {
            if (this.Source == null)
                throw new MITEBEX_ServiceException(1178, this, "Cannot load the subsystem data, because the current Source is null");

            this.Initialize(k, this.Source, identity);
        }

        /// <summary>
        /// Reloads the data stored under this service's current Code.
        /// </summary>
        public void LoadData(MITEBEX_IIdentityProfile identity) {
            LoadData(this.Code, identity);

        }
        /// <summary>
        /// Unlike Initialize, the code is not reset afterwards, so loading under another key makes
        /// Code whatever the loaded XML holds.
        /// </summary>
        public void LoadData(MITEBEX_ICode src, MITEBEX_IIdentityProfile identity) {
            var n = this.Source.LoadData(src, identity);

            FromXmlNode(n);
        }

        /// <summary>
        /// Uses the same test as CanSave: a Source must be set and must allow saving for this Code
        /// and Identity.
        /// </summary>
        public bool CanLoad {
            get {
                if (Source == null)
                    return false;
                if (!this.Source.CheckIfDataSaveIsAllowed(this.Code, this.Identity))
                    return false;

                return true;
            }
        }
        #endregion IHasSerializatioDeserializationDataSource
    }
}
