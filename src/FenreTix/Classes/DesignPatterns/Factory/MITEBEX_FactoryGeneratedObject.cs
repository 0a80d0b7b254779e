using System;
using System.Xml;
using log4net;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.DesignPatterns.Provider;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.DesignPatterns.Factory
{
    /// <summary>
    /// Note that whenever a property of this class is modified, then must be called
    /// the CheckCodeString because the derived object may be derived from a key and
    /// the logic could be different between what is in the keystring and what is in the
    /// xml node. In practice, this class manage the code at his abstract level
    /// never working with an instance of the Code it self that my be different from the derived
    /// classes.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class MITEBEX_FactoryGeneratedObject : MITEBEX_XmlSerializableDeserializable, MITEBEX_IFactoryGeneratedObject
        
    {
        /// <summary>
        /// Tag name for the code element, also used as the parameter name in CheckCodeString's null
        /// error.
        /// </summary>
        private const string _codeTagName = "code";

        /// <summary>
        /// La chiave identificativa dell'oggetto che deriva da questa classe
        /// </summary>
        protected MITEBEX_ICode _code;

        /// <summary>
        /// The parent item handler
        /// </summary>
        protected MITEBEX_IItemHandler _myHandler;

        /// <summary>
        /// Readonly and set only by the creatorFactory constructor; the parameterless and
        /// serialization constructors leave it null.
        /// </summary>
        protected readonly MITEBEX_IAbstractFactory _creatorFactory;

        /// <summary>
        /// Returns a new instance of the required code type
        /// </summary>
        /// <returns></returns>
        protected abstract MITEBEX_ICode GetNewCodeInstance();

        /// <summary>
        /// Costruttore il quale inizializza una nuova istanza dell'oggetto corrente
        /// </summary>
        protected MITEBEX_FactoryGeneratedObject()
        {
        }

        /// <summary>
        /// Create a new factory generated object
        /// </summary>
        /// <param name="creatorFactory"></param>
        protected MITEBEX_FactoryGeneratedObject(MITEBEX_IAbstractFactory creatorFactory)
        {
            // The factory is checked before GetNewCodeInstance runs, and that override executes
            // before the derived constructor body has set any fields.
            if (creatorFactory == null)
                throw new MITEBEX_ArgumentNullException(945, "creatorFactory", "Cannot allocate a new " + GetType().Name + " without a valid creator factory");

            // Get a new code instance
            _code = GetNewCodeInstance();

            // Set the factory
            _creatorFactory = creatorFactory;
        }

        /// <summary>
        /// Costruttore richiamato dall'implementazione di serializzazione
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected MITEBEX_FactoryGeneratedObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// Chiave identificativa dell'oggetto
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("The identification code of the item")]
        [System.ComponentModel.Category("Identification")]
        public virtual MITEBEX_ICode Code
        {
            get
            {
                return _code;
            }
            set
            {
                if (value == null)
                    throw new MITEBEX_ArgumentNullException(946, "value", "Cannot assign a null code");

                // The code's type must derive from the type GetNewCodeInstance produces; a fresh
                // instance is built on every assignment just to find that type.
                if (!MITEBEX_UtilsReflection.IsInstanceDerivedFromType(value, GetCodeType()))
                    throw new MITEBEX_ArgumentException(947, "Cannot assign a code of type " + value.GetType().FullName + ". Codes must be or inherits from " + GetCodeType().FullName);

                _code = value;
            }
        }

        /// <summary>
        /// Returns the type of the code
        /// </summary>
        /// <returns></returns>
        protected Type GetCodeType()
        {
            // Get a new instance of the code
            MITEBEX_ICode c = GetNewCodeInstance();

            // Verify if the code is not null
            if (c == null)
                throw new MITEBEX_Exception(948, "Implementation error, the GetNewCodeInstance doesn't returns a valid code instance !");

            // Return the code instance type
            return c.GetType();
        }

        /// <summary>
        /// The specialized CodeString, so the code without checks
        /// </summary>
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
        public virtual string CodeString
        {
            get
            {
                // Returns an empty string instead of throwing when there is no code, so equality,
                // hashing and ToString still work on uninitialized objects.
                if (_code == null)
                    return string.Empty;
                else
                    return _code.Value;
            }
            // Allocates a code on demand so a data interface can assign the primary key string
            // before any code exists.
            set
            {
                // Check for a not allocated code
                if (_code == null)
                    _code = GetNewCodeInstance();

                // Set the value
                _code.Value = value;
            }
        }

        private const string _extendedPropertiesTagName = "extendedProperties";

        /// <summary>
        /// Returns the extended properties container bag
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Extended properties of the item")]
        [System.ComponentModel.Category("Features")]
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
        public MITEBEX_IXmlSerializablePropertyBag ExtendedProperties
        {
            get
            {
                return _extendedProperties;
            }
        }
        private MITEBEX_XmlSerializablePropertyBag _extendedProperties = new MITEBEX_XmlSerializablePropertyBag();

        private XmlDocument _extendedMetadata;
        private const string _extendedMetadataTagName = "extendedMetadata";

        /// <summary>
        /// Gets or sets the extended metadata of the item
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Extended metadata of the item")]
        [System.ComponentModel.Category("Features")]
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
        public XmlDocument ExtendedMetadata
        {
            get
            {
                return _extendedMetadata;
            }
            set
            {
                _extendedMetadata = value;
            }
        }

        /// <summary>
        /// Returns a reference to the parent item handler
        /// </summary>
        public MITEBEX_IItemHandler ParentItemHandler
        {
            get
            {
                return _myHandler;
            }
            set
            {
                _myHandler = value;
            }
        }

        /// <summary>
        /// Returns a reference to the parent factory
        /// </summary>
        public MITEBEX_IAbstractFactory CreatorFactory
        {
            get
            {
                return _creatorFactory;
            }
        }

        #region MITEBEX_IMemoryStream members di

        /// <summary>
        /// Salva l'oggetto nella fonte dati specificata senza inserire il nodo root.
        /// </summary>
        public void SaveToDataSource(MITEBEX_IDAL ds, MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity)
        {
            // Check for a null data source
            if (ds == null)
                throw new MITEBEX_ArgumentException(949, "Can't save the current instance (" + this + ") in " + saveMode + " mode using a null data source and the identity " + identity);

            // The guard avoids building the concatenated message, which calls ToString on this
            // object and on the data source, when debug logging is off.
            if (_log.IsDebugEnabled)
                _log.Debug("Saving data of " + this + " to datasource " + ds + " for identity " + identity);

            // Saves the whole XML form of the object under its Code key. Any data source failure
            // is rethrown as error 950.
            try
            {
                //Avvio il salvataggio dei dati
                ds.SaveData(this.ToXmlNode(), this.Code, saveMode, identity);
            }
            catch (Exception e)
            {
                throw new MITEBEX_Exception(950, "SaveToDataSource: Can't save the current instance (" + this + ") in " + saveMode + " mode using the identity " + identity, e);
            }

            if (_log.IsDebugEnabled)
                _log.Debug("Data saved of " + this + " to datasource " + ds + " for identity " + identity);
        }
        #endregion
        #region MITEBEX_Initialize<MITEBEX_ICode> members di

        /// <summary>
        /// Inizializza l'oggetto per mezzo della chiave fornita
        /// </summary>
        public void Initialize(MITEBEX_ICode k, MITEBEX_IDAL ds, MITEBEX_IIdentityProfile identity)
        {
            // Check for null data source
            if (ds == null)
                throw new MITEBEX_ArgumentException(951, "Can't initialize the current instance for key '" + k + "' using a null data source");

            // Only a null data source is checked before the try; a null key gets past this point
            // and fails inside CheckCodeString, which is then wrapped in error 952.
            if (_log.IsDebugEnabled)
                _log.Debug("Initializing from datasource " + ds  + " for key '" + k + "'");

            // The key is validated before anything is loaded, then the loaded node is deserialized
            // through the virtual overload, so derived classes can hook in.
            try
            {
                // Check the code
                CheckCodeString(k);

                // Load the data
                XmlNode data = ds.LoadData(k, identity);

                // Descerializzo nuovamente l'oggetto tramite nodo root (attualmente il sistema utilizzata il nodo root)
                Initialize(k, data, identity);
            }
            catch (Exception e)
            {
                throw new MITEBEX_Exception(952, "Initialization error for key '" + k + "' using datasource " + ds, e);
            }

            if (_log.IsDebugEnabled)
                _log.Debug("Initialized from datasource " + ds + " for key " + k);
        }

        /// <summary>
        /// Check the code of the current instance
        /// </summary>
        /// <param name="code"></param>
        protected virtual void CheckCodeString(MITEBEX_ICode code)
        {
            // Check for a null code
            if (code == null)
                throw new MITEBEX_ArgumentNullException(955, _codeTagName, "A null code is not allowed");

            // Set the value
            GetNewCodeInstance().Value = code.Value;
        }

        /// <summary>
        /// Override point for data loaded from a source; the base class ignores k and identity and
        /// only deserializes the node.
        /// </summary>
        public virtual void Initialize(MITEBEX_ICode k, XmlNode data, MITEBEX_IIdentityProfile identity)
        {
            if (_log.IsDebugEnabled)
                _log.Debug("Initializing for key " + k);

            FromXmlNode(data);
        }
        #endregion
        #region MITEBEX_IDataSourceDeletable membri di

		/// <summary>
		/// Deletes the current object from the given data source
		/// </summary>
		public void DeleteOnDataSource(MITEBEX_IDAL ds, MITEBEX_IIdentityProfile identity)
		{
			// Check for a null data source
			if (ds == null)
				throw new MITEBEX_ArgumentException(958, "Can't delete the current instance using a null data source");

            if (_log.IsDebugEnabled)
                _log.Debug("Deleting current object (" + this + ") from datasource " + ds);

			// Deletes by the current Code, not by a caller-supplied key.
			try
			{
				// Delete the object
				ds.DeleteData(Code, identity);
			}
			catch (Exception e)
			{
				throw new MITEBEX_Exception(959, "Delete error", e);
			}

            if (_log.IsDebugEnabled)
                _log.Debug("Deleted current object (" + this + ") from datasource " + ds);
        }
        #endregion

        #region MITEBEX_ISave Members

        /// <summary>
        /// Save the data to the data source
        /// </summary>
        public virtual void SaveData(MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity)
        {
            // Check if can save
            if (!CanSave)
                throw new MITEBEX_SaveException(1219, this, "Can't save the current object, because the serialization support doesn't allow to proceed: " + ToString());

            // Saves this object first and its children afterwards; if a child fails, this object
            // stays saved.
            try
            {
                // Save my data to the data source
                SaveToDataSource(ParentItemHandler.CreatorFactory.Source, saveMode, identity);

                // Save the children
                SaveChildren(saveMode, identity);
            }
            catch (Exception e)
            {
                throw new MITEBEX_SaveException(1218, this, "Save error", e);
            }
        }

        /// <summary>
        /// Save the children
        /// </summary>
        /// <param name="saveMode"></param>
        /// <param name="identity"></param>
        protected virtual void SaveChildren(MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity)
        {
            // Override this to save the children
        }

        /// <summary>
        /// Returns true if the current instance can be saved
        /// </summary>
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.DataField)]
        public bool CanSave
        {
            // Each link of the handler, factory and source chain is checked in turn. The
            // permission check always uses a super administrator profile, never the caller's
            // identity.
            get
            {
                // Check for a null parent handler
                if (ParentItemHandler == null)
                    return false;

                // Check for a null parent handler creator factory
                if (ParentItemHandler.CreatorFactory == null)
                    return false;

                // Check for a null parent handler creator factory data source
                if (ParentItemHandler.CreatorFactory.Source == null)
                    return false;

                // Check for save allowances
                if (!ParentItemHandler.CreatorFactory.Source.CheckIfDataSaveIsAllowed(Code, MITEBEX_IdentityProfile.CreateSuperAdministrator()))
                    return false;

                // Return true because we can save
                return true;
            }
        }

        #endregion

        #region MITEBEX_IDataSourceDeserializable Members
        /// <summary>
        /// Initialize the current object
        /// </summary>
        public void Initialize(MITEBEX_ICode k, MITEBEX_IIdentityProfile identity)
        {
            // Check for a null key
            if (k == null)
                throw new MITEBEX_ArgumentNullException(960, "k", "Can't initialize the current instance using a null key");

            // Delegate the initialization
            Initialize(k, ParentItemHandler.CreatorFactory.Source, identity);
        }
        #endregion
        #region MITEBEX_IDelete Members

        /// <summary>
        /// Delete this object from the data source
        /// </summary>
        public void Delete(MITEBEX_IIdentityProfile identity)
        {
            // Assumes ParentItemHandler is set; a null handler makes this throw, and the error is
            // wrapped as 961.
            try
            {
                // Delete this object from the data source
                DeleteOnDataSource(this.ParentItemHandler.CreatorFactory.Source, identity);

                // Verify if the instance is not yet deleted, this check is required 
                // to avoid calling the notify twice deletions from the datasource
                if (!ParentItemHandler.IsInstanceDeleted)
                {
                    // Notify the parent administrator that this object is deleted
                    ParentItemHandler.NotifyDeletion();
                }
            }
            catch (Exception e)
            {
                throw new MITEBEX_Exception(961, "Delete error in object: " + this, e);
            }
        }
        #endregion
        #region MITEBEX_XmlSerializableDeserializable membri di

        /// <summary>
        /// Serializza l'oggetto corrente in un nodo xml
        /// </summary>
        /// <param name="parentNode">Nodo di tipo XmlNode al di sotto del quale verrà inserito il nodo corrente</param>
        public override void SerializeIntoXmlNode(System.Xml.XmlNode parentNode)
        {
            // Serialize the parent
            base.SerializeIntoXmlNode(parentNode);

            // Serialize the code
            SerializationProcessor.SerializeIntoXmlNode_IXmlSerializable(parentNode, _code, _codeTagName, MITEBEX_TypeSerializationMode.DontSerialize);

            // Serialize the extended properties
            SerializationProcessor.SerializeIntoXmlNode_IXmlSerializable(parentNode, _extendedProperties, _extendedPropertiesTagName, MITEBEX_TypeSerializationMode.DontSerialize);

            // Serialize the extended metadata
            SerializationProcessor.SerializeIntoXmlNode_EmbeddedXmlDocumentRoot(parentNode, _extendedMetadata, _extendedMetadataTagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }

        /// <summary>
        /// Deserializza l'oggetto da un nodo xml
        /// </summary>
        /// <param name="nodo">Nodo dal quale sarà deserializzato l'oggetto</param>
        public override void FromXmlNode(System.Xml.XmlNode nodo)
        {
            // Unlike the observer target, this class gives a null node the type name in its error.
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(962, "nodo", "Unable to deserialize " + GetType().Name + " because the given xml node is null");

            // Makes sure a code instance of the right type exists before deserialization reads
            // into it.
            try
            {
                // Verify if the code is set
                if (_code == null)
                    _code = GetNewCodeInstance();

                // Read the code
                _code = SerializationProcessor.FromParentXmlNode_IXmlDeserializable<MITEBEX_ICode>(nodo, _codeTagName, _code);

                // Read the extended properties
                _extendedProperties = SerializationProcessor.FromParentXmlNode_IXmlDeserializable<MITEBEX_XmlSerializablePropertyBag>(nodo, _extendedPropertiesTagName, _extendedProperties);

                // Read the extended metadata
                _extendedMetadata = SerializationProcessor.FromParentXmlNode_EmbeddedXmlDocumentRoot(nodo, _extendedMetadataTagName, _extendedMetadata);
            }
            catch (Exception e)
            {
                // Every read error is wrapped as 1139; the type name in the message tells derived
                // classes apart.
                string message = "Unable to deserialize " + GetType().Name;
                throw new MITEBEX_DeserializationException(1139, message, e);
            }
        }
        #endregion
        #region Operators
        /// <summary>
        /// Returns true if the two instances have different code
        /// </summary>
        public static bool operator !=(MITEBEX_FactoryGeneratedObject l1, MITEBEX_FactoryGeneratedObject l2)
        {
            return !(l1 == l2);
        }

        /// <summary>
        /// Returns true if the two instances have the same code
        /// </summary>
        public static bool operator ==(MITEBEX_FactoryGeneratedObject l1, MITEBEX_FactoryGeneratedObject l2)
        {
            // The casts to object avoid recursing into this operator.
            if ((object)l1 == (object)l2)
                return true;

            //Se anche solo uno degli oggetti è nothing, gli oggetti non possono essere uguali altrimenti avverrebbero errori di riferimento.
            if ((object)l1 == null || (object)l2 == null)
                return false;

            // Compares CodeString, so two objects that both have a null code are equal, because
            // both give an empty string.
            return (l1.CodeString == l2.CodeString);
        }
        #endregion
        #region Object's members overrides
        /// <summary>
        /// Returns true if the given object is a factory generated object with the same code
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            MITEBEX_IFactoryGeneratedObject gt = obj as MITEBEX_IFactoryGeneratedObject;

            // Any MITEBEX_IFactoryGeneratedObject with the same CodeString is equal, even one of
            // another class; this agrees with GetHashCode.
            return gt != null ? CodeString == gt.CodeString : false;
        }

        /// <summary>
        /// Returns a string representation of the current instance
        /// </summary>
        public override string ToString()
        {
            return string.Format("Factory generated object '{0}'", CodeString);
        }

        ///<summary>Funzione che restituisce l'hashcode dell'istanza</summary>
        public override int GetHashCode()
        {
            return MITEBEX_Utils.SafeCastToString(CodeString).GetHashCode();
        }
        #endregion
        private static readonly ILog _log = LogManager.GetLogger(typeof (MITEBEX_FactoryGeneratedObject));
    }
}
