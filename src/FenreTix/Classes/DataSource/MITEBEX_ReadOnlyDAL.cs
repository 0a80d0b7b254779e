/*
 * Provides the read-only side of a data source. It holds the environment service given at
 * construction, a string code, and an optional code Type. LoadData wraps the subclass's
 * ExecuteLoadData between the DataLoading and DataLoaded events. The code setters refuse empty
 * values, and IsValid reports whether a code is present. The code string and the type's
 * assembly-qualified name are written to XML and read back, and GetNewCode uses the restored type
 * to build code instances from a string.
 */
using System;
using System.Runtime.InteropServices;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Services;
using System.Xml;
using FenreTix.Classes.Security;
using FenreTix.Classes.Xml;
using log4net;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.DataSource
{
    /// <summary>
    /// ReadOnly data access layer
    /// </summary>
    [ComVisible(true)]
    public abstract class MITEBEX_ReadOnlyDAL : MITEBEX_XmlSerializableDeserializable, MITEBEX_IReadOnlyDAL
    {
        /// <summary>
        /// Code string tag name
        /// </summary>
        private const string _codeStringTagName = "codeString";

        /// <summary>
        /// Code type tag name
        /// </summary>
        private const string _codeTypeTagName = "codeType";

        /// <summary>
        /// Repository for logging
        /// </summary>
        private static ILog _log = LogManager.GetLogger(typeof(MITEBEX_ReadOnlyDAL));

        /// <summary>
        /// Environment
        /// </summary>
        private readonly MITEBEX_IService _environmentHook;

        /// <summary>
        /// Loads data
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="identity">Identity</param>
        /// <returns>Loaded data</returns>
        protected abstract XmlNode ExecuteLoadData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity);

        /// <summary>
        /// Returns authorization manager
        /// </summary>
        /// <returns>Authorization manager</returns>
        protected abstract MITEBEX_IAuthorizationManager GetAuthorizationManager();

        /// <summary>
        /// Before data loading operation
        /// </summary>
        public event EventHandler<MITEBEX_DataSourceLoadingEventArgs> DataLoading;

        /// <summary>
        /// After data loading operation
        /// </summary>
        public event EventHandler<MITEBEX_DataSourceLoadedEventArgs> DataLoaded;

        /// <summary>
        /// Codice in formato stringa
        /// </summary>
        private string _codeString = string.Empty;

        /// <summary>
        /// Crea un nuovo MITEBEX_DataSource
        /// </summary>
        /// <param name="environmentHook">Environment hook</param>
        public MITEBEX_ReadOnlyDAL(MITEBEX_IService environmentHook)
        {
            // The exception message concatenates this, which calls the virtual ToString. A
            // subclass override runs before its own constructor body, so at this point CodeString
            // is "" and any subclass fields are still unset.
            if (environmentHook == null)
            {
                throw new MITEBEX_ArgumentNullException(1255, "environmentHook", "Unable to allocate '" + this + "' using a null " + typeof(MITEBEX_IService));
            }
            this._environmentHook = environmentHook;
        }

        /// <summary>
        /// To string object
        /// </summary>
        /// <returns>String rapresentation</returns>
        public override string ToString()
        {
            // Before any code is set, this prints the type followed by "()".
            return this.GetType() + "(" + this.CodeString + ")";
        }

        #region INJC_ReadOnlyDAL Members

        /// <summary>
        /// Loads the data
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Loaded data</returns>
        public XmlNode LoadData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            // The order is DataLoading, then the subclass load, then DataLoaded with the result.
            // If ExecuteLoadData or a DataLoading handler throws, DataLoaded is not raised.
            this.PreLoadData(key, identity);
            XmlNode loadedData = this.ExecuteLoadData(key, identity);
            this.PostLoadData(key, loadedData, identity);
            return loadedData;
        }

        #endregion

        #region MITEBEX_DataLoadManager Members

        /// <summary>
        /// Before data loading
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="identity">Identity</param>
        protected virtual void PreLoadData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            // Handlers run synchronously on the caller's thread, before any data is read.
            if (this.DataLoading != null)
            {
                this.DataLoading(this, new MITEBEX_DataSourceLoadingEventArgs(key, identity));
            }
        }

        /// <summary>
        /// Override this to add custom loaded data processing code
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="identity">Identity</param>
        protected virtual void PostLoadData(MITEBEX_ICode key, XmlNode data, MITEBEX_IIdentityProfile identity)
        {
            // trigger event
            if (this.DataLoaded != null)
            {
                // A subclass override must call this base method, or DataLoaded stops being
                // raised.
                this.DataLoaded(this, new MITEBEX_DataSourceLoadedEventArgs(data, key, identity));
            }
        }

        #endregion

        #region MITEBEX_IHasAuthorizationManager Members

        /// <summary>
        /// Authorization manager
        /// </summary>
        public MITEBEX_IAuthorizationManager AuthorizationManager
        {
            // Each read calls GetAuthorizationManager again; nothing is cached here.
            get { return this.GetAuthorizationManager(); }
        }

        #endregion

        #region MITEBEX_DataLoadManager Members

        /// <summary>
        /// Codice del data source
        /// </summary>
        public string CodeString
        {
            get { return _codeString; }
            set
            {
                // The setter refuses a value without readable content, so CodeString can never be
                // cleared through it. FromXmlNode writes the field directly and can leave it
                // empty.
                if (!MITEBEX_Utils.HasReadableContent(value))
                {
                    throw new MITEBEX_ArgumentException(1275, "value", "Cannot set an empty or null code into " + this);
                }
                _codeString = value;
            }
        }

        /// <summary>
        /// Codice type
        /// </summary>
        public Type CodeType { get; set; }

        #endregion

        #region MITEBEX_IHasCode Members

        /// <summary>
        /// Codice dell'istanza
        /// </summary>
        public MITEBEX_ICode Code
        {
            // Each read builds a new MITEBEX_StringCode, so two reads return distinct instances.
            get { return new MITEBEX_StringCode(this.CodeString); }
            set
            {
                if (value == null)
                {
                    throw new MITEBEX_ArgumentNullException(1274, "value", "Cannot set a null code into " + this);
                }
                // Only Value is kept; the given code's own type is lost and reads always return an
                // MITEBEX_StringCode.
                this.CodeString = value.Value;
            }
        }

        #endregion

        #region MITEBEX_IValidable Members

        /// <summary>
        /// Indica se l'istanza è valida
        /// </summary>
        public bool IsValid
        {
            // This is false only before any code is set, or after FromXmlNode read an empty or
            // missing codeString.
            get { return MITEBEX_Utils.HasReadableContent(this.CodeString); }
        }

        #endregion

        #region MITEBEX_IHasParent<MITEBEX_IService> Members

        /// <summary>
        /// Parent del service
        /// </summary>
        public MITEBEX_IService Parent
        {
            get { return this._environmentHook; }
        }

        #endregion

        #region MITEBEX_IXmlSerializableDeserializable Members

        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            // The check runs after base serialization, so base content is already in parentNode
            // when this throws.
            if (!this.IsValid)
            {
                throw new MITEBEX_InvalidOperationException(1246, "Cannot serialize an invalid " + this.GetType() + "(" + this + ")");
            }
            this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                                    this._codeString,
                                                                    _codeStringTagName,
                                                                    MITEBEX_TypeSerializationMode.DontSerialize);
            // A null CodeType is written as an empty string, which FromXmlNode reads back as "no
            // type" without error.
            this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                                    this.CodeType == null ? string.Empty : this.CodeType.AssemblyQualifiedName,
                                                                    _codeTypeTagName,
                                                                    MITEBEX_TypeSerializationMode.DontSerialize);
        }

        public override void FromXmlNode(XmlNode nodo)
        {
            // This assigns the field and bypasses the CodeString setter, so a missing tag leaves
            // "" (IsValid false) instead of throwing 1275.
            this._codeString = this.SerializationProcessor.FromParentXmlNode_String(nodo,
                                                                                    _codeStringTagName,
                                                                                    string.Empty);
            string codeTypeAssemblyQualifiedName = this.SerializationProcessor.FromParentXmlNode_String(nodo,
                                                                                                        _codeTypeTagName,
                                                                                                        string.Empty);
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("Trying to resolve type name '{0}'...", codeTypeAssemblyQualifiedName);
            }
            // Type.GetType with a single string argument returns null for a name it cannot
            // resolve, and the check below handles that case.
            this.CodeType = Type.GetType(codeTypeAssemblyQualifiedName);
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("Loaded type '{0}' from type name '{1}'", this.CodeType, codeTypeAssemblyQualifiedName);
            }
            // Only a non-empty name that failed to resolve is an error. An empty name leaves
            // CodeType null, and GetNewCode later throws 1278.
            if (MITEBEX_Utils.HasReadableContent(codeTypeAssemblyQualifiedName) && this.CodeType == null)
            {
                throw new MITEBEX_InvalidOperationException(1279, "The DAL '" + this + "' is unable to resolve the code type '" + codeTypeAssemblyQualifiedName + "'");
            }
        }

        public MITEBEX_ICode GetNewCode(string codeValue)
        {
            if (this.CodeType == null)
            {
                throw new MITEBEX_InvalidOperationException(1278, "The DAL '" + this + "' cannot generate a new code, since a code type hasn't been specified");
            }
            // Activator.CreateInstance looks for a public constructor taking one string. With
            // CodeType set to MITEBEX_StringCode, GetNewCode("abc") returns new
            // MITEBEX_StringCode("abc"). A type without such a constructor makes the call throw,
            // and a type that does not implement MITEBEX_ICode fails the cast.
            return (MITEBEX_ICode)Activator.CreateInstance(this.CodeType, new object[] { codeValue });
        }

        #endregion
    }
}
