/*
 * Abstract system core service. It keeps product description text and a version, four lazily
 * resolved contact records, the start time and the plugin list, and loads all of these except the
 * start time from XML. The contact getters each find the contacts service by key on first use, ask
 * it for the item under their own code, and cache the returned handler. Initialize runs the base
 * service setup and then builds every plugin listed in the descriptors read by FromXmlNode, the
 * only place that list is replaced, so FromXmlNode must run before Initialize for those plugins to
 * load. Attached services with XML scripting capabilities are passed on to a scripting subsystem
 * that is looked up once and cached.
 */
using System;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Plugins;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Business;
using System.Reflection;
using FenreTix.Classes.Scripting;
using FenreTix.Classes.DesignPatterns.Provider;

namespace FenreTix.Classes.SystemCore
{
    /// <summary>
    /// Subclasses decide how plugins obtain their data source through GetPluginDataSource.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class MITEBEX_SystemCoreBase :
        MITEBEX_Service,
        MITEBEX_ISystemCore
    {
        private readonly Assembly _applicationAssembly;
        
        /// <summary>
        /// The base constructor runs with null before the null check below, so it has already
        /// executed when 664 is thrown.
        /// </summary>
        public MITEBEX_SystemCoreBase(Assembly aa)
            :
            base(null)
        {
            if (aa == null)
                throw new MITEBEX_ArgumentNullException(664, "aa", "Can't initialize the application core, cause the application assembly reference is null !");
            _applicationAssembly = aa;
        }
        /// <summary>
        /// The client core answers with its shared Source for every non-null plugin.
        /// </summary>
        public abstract MITEBEX_IDAL GetPluginDataSource(MITEBEX_IPlugin plugin);
        
        /// <summary>
        /// Written under "description" and read back with string.Empty passed to the reader as the
        /// fallback.
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        #region Contacts
        /// <summary>
        /// The four contact getters share this key, and each one searches for the service
        /// separately until it has cached its own handler.
        /// </summary>
        private readonly MITEBEX_StringCode _contactsServiceKey = new MITEBEX_StringCode("MITEBEX_ContactService");
        
        /// <summary>
        /// The first successful access caches the handler. Later reads skip the service lookup,
        /// even if FromXmlNode has replaced the developer code since then. The service found under
        /// the key is cast to MITEBEX_IProvider, so a service of another kind there raises
        /// InvalidCastException rather than 665.
        /// </summary>
        public MITEBEX_IContact ProductDeveloper
        {
            get
            {
                if (_lazyProductDeveloperHandler == null)
                {
                    MITEBEX_IProvider contactsService = (MITEBEX_IProvider)FindService((MITEBEX_ICode)_contactsServiceKey);
                    if (contactsService == null)
                        throw new MITEBEX_InvalidOperationException(665, "Cannot retrieve the Product Developer of the System Core, since no Contacts Service was found");
                    // The item is requested with the CacheItem behaviour and the core's Identity.
                    // The contact is then read from the handler's DynamicReference.
                    _lazyProductDeveloperHandler =
                                                    contactsService.GetItem
                                                    (
                                                        _productDeveloperCode, 
                                                        MITEBEX_CacheBehaviour.CacheItem,
                                                        new MITEBEX_ItemHandlerEvaluator(),
                                                        Identity
                                                    );
                }
                // Reached when the provider returns no handler; the cast below assumes the
                // handler's item is an MITEBEX_IContact.
                if (_lazyProductDeveloperHandler == null)
                    throw new MITEBEX_InvalidOperationException(666, "Cannot retrieve the Product Developer of the System Core. The cause is unknow");
                // The handler is cached but DynamicReference is read again on each access.
                return (MITEBEX_IContact)_lazyProductDeveloperHandler.DynamicReference;
            }
        }
        
        /// <summary>
        /// Same lazy lookup as ProductDeveloper, using the tech support code and errors 667 and
        /// 668.
        /// </summary>
        public MITEBEX_IContact ProductTechSupport
        {
            get
            {
                if (_lazyProductTechSupportHandler == null)
                {
                    MITEBEX_IProvider contactsService = (MITEBEX_IProvider)FindService((MITEBEX_ICode)_contactsServiceKey);
                    if (contactsService == null)
                        throw new MITEBEX_InvalidOperationException(667, "Cannot retrieve the Product Tech Support of the System Core, since no Contacts Service was found");
                    _lazyProductTechSupportHandler =
                                                    contactsService.GetItem
                                                    (
                                                        _productTechSupportCode,
                                                        MITEBEX_CacheBehaviour.CacheItem,
                                                        new MITEBEX_ItemHandlerEvaluator(),
                                                        Identity
                                                    );
                }
                if (_lazyProductTechSupportHandler == null)
                    throw new MITEBEX_InvalidOperationException(668, "Cannot retrieve the Product Developer of the System Core. The cause is unknow");
                return (MITEBEX_IContact)_lazyProductTechSupportHandler.DynamicReference;
            }
        }

        /// <summary>
        /// Same lazy lookup as ProductDeveloper, using the reseller code and errors 669 and 670.
        /// </summary>
        public MITEBEX_IContact ProductReseller
        {
            get
            {
                if (_lazyProductResellerHandler == null)
                {
                    MITEBEX_IProvider contactsService = (MITEBEX_IProvider)FindService((MITEBEX_ICode)_contactsServiceKey);
                    if (contactsService == null)
                        throw new MITEBEX_InvalidOperationException(669, "Cannot retrieve the Product Reseller of the System Core, since no Contacts Service was found");
                    _lazyProductResellerHandler =
                                                    contactsService.GetItem
                                                    (
                                                        _productResellerCode,
                                                        MITEBEX_CacheBehaviour.CacheItem,
                                                        new MITEBEX_ItemHandlerEvaluator(),
                                                        Identity
                                                    );
                }
                if (_lazyProductResellerHandler == null)
                    throw new MITEBEX_InvalidOperationException(670, "Cannot retrieve the Product Reseller of the System Core. The cause is unknow");
                return (MITEBEX_IContact)_lazyProductResellerHandler.DynamicReference;
            }
        }

        /// <summary>
        /// Same lazy lookup as ProductDeveloper, using the customer code and errors 671 and 672.
        /// </summary>
        public MITEBEX_IContact ProductCustomer
        {
            get
            {
                if (_lazyProductCustomerHandler == null)
                {
                    MITEBEX_IProvider contactsService = (MITEBEX_IProvider)FindService((MITEBEX_ICode)_contactsServiceKey);
                    if (contactsService == null)
                        throw new MITEBEX_InvalidOperationException(671, "Cannot retrieve the Product Customer of the System Core, since no Contacts Service was found");
                    _lazyProductCustomerHandler =
                                                    contactsService.GetItem
                                                    (
                                                        _productCustomerCode,
                                                        MITEBEX_CacheBehaviour.CacheItem,
                                                        new MITEBEX_ItemHandlerEvaluator(),
                                                        Identity
                                                    );
                }
                if (_lazyProductCustomerHandler == null)
                    throw new MITEBEX_InvalidOperationException(672, "Cannot retrieve the Product Reseller of the System Core. The cause is unknow");
                return (MITEBEX_IContact)_lazyProductCustomerHandler.DynamicReference;
            }
        }

        private const string _productCustomerTagName = "productCustomerCode";
        /// <summary>
        /// Each of the four codes starts as its own instance built from the default code's value.
        /// The static default is declared further down but is initialized before any instance
        /// exists, so reading it here works.
        /// </summary>
        private MITEBEX_StringCode _productCustomerCode = new MITEBEX_StringCode(_defaultDeveloperCode.Value);
        private MITEBEX_IItemHandler _lazyProductCustomerHandler;

        private const string _productTechSupportTagName = "productTechSupportCode";
        private MITEBEX_StringCode _productTechSupportCode = new MITEBEX_StringCode(_defaultDeveloperCode.Value);
        private MITEBEX_IItemHandler _lazyProductTechSupportHandler;

        private const string _productDeveloperTagName = "productDeveloperCode";
        private MITEBEX_StringCode _productDeveloperCode = new MITEBEX_StringCode(_defaultDeveloperCode.Value);
        private MITEBEX_IItemHandler _lazyProductDeveloperHandler;

        private const string _productResellerTagName = "productResellerCode";
        private MITEBEX_StringCode _productResellerCode = new MITEBEX_StringCode(_defaultDeveloperCode.Value);
        private MITEBEX_IItemHandler _lazyProductResellerHandler;
        
        /// <summary>
        /// Also the fallback in FromXmlNode, where it is cloned for each field so that no contact
        /// code refers to this shared static instance.
        /// </summary>
        private static readonly MITEBEX_StringCode _defaultDeveloperCode = new MITEBEX_StringCode("ctc_0000000000000000001");
        #endregion
        
        #region Uptime
        private const string _descriptionTagName = "description";
        private const string _productCopyrightTagName = "productCopyright";
        private const string _productCreditsTagName = "productCredits";
        private const string _productDevelopersTagName = "productDevelopers";
        private const string _productNameTagName = "productName";
        private const string _productTrademarkTagName = "productTrademark";
        private const string _productVersionTagName = "productVersion";
        private const string _startDateTimeTagName = "startDateTime";
        /// <summary>
        /// Captured in local time when the object is constructed, not when Initialize runs.
        /// FromXmlNode does not change it.
        /// </summary>
        private readonly DateTime _startDateTime = DateTime.Now;
        private const string _uptimeTagName = "upTime";

        public DateTime StartDateTime
        {
            get
            {
                return _startDateTime;
            }
        }

        /// <summary>
        /// Computed on each read. For example, a start at 10:00 read at 12:30 gives 02:30:00.
        /// Because both values are local DateTime.Now readings, changes to the system clock shift
        /// the result.
        /// </summary>
        public TimeSpan Uptime
        {
            get
            {
                DateTime now = DateTime.Now;
                return now.Subtract(_startDateTime);
            }
        }
        #endregion

        #region ProductDescription
        /// <summary>
        /// The setters are private, so these values change only through FromXmlNode. ProductCredits
        /// is stored as read from XML and is separate from the text GetProductCredits builds.
        /// </summary>
        public string ProductCredits { get; private set; }
        public string ProductName { get; private set; }
        public Version ProductVersion { get; private set; }
        public string ProductTrademark { get; private set; }
        public string ProductCopyright { get; private set; }
        public string ProductDevelopers { get; private set; }
        public string GetProductCredits()
        {
            return string.Empty +
                        MITEBEX_Utils.GetSimpleParameterValue("Product name", ProductName, 0, false, true, MITEBEX_Utils.MITEBEX_ParameterValuePairStyle.ColonSymbol) +
                        MITEBEX_Utils.GetSimpleParameterValue("Version", ProductVersion.ToString(), 0, false, true, MITEBEX_Utils.MITEBEX_ParameterValuePairStyle.ColonSymbol) +
                        MITEBEX_Utils.GetSimpleParameterValue("Trademark", ProductTrademark, 0, false, true, MITEBEX_Utils.MITEBEX_ParameterValuePairStyle.ColonSymbol) +
                        MITEBEX_Utils.GetSimpleParameterValue("Copyright", ProductCopyright, 0, false, true, MITEBEX_Utils.MITEBEX_ParameterValuePairStyle.ColonSymbol) +
                        MITEBEX_Utils.GetSimpleParameterValue("Developers", ProductDevelopers, 0, false, true, MITEBEX_Utils.MITEBEX_ParameterValuePairStyle.ColonSymbol);
        }
        #endregion
        
        /// <summary>
        /// Adds a prefix to the base service's text.
        /// </summary>
        public override string ToString()
        {
            return "System core: " + base.ToString();
        }

        #region MITEBEX_WebService Members
        /// <summary>
        /// A fixed value that does not depend on the XML read by FromXmlNode.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Dogma 00";
            }
        }

        #endregion

        #region MITEBEX_IXmlSerializable
        /// <summary>
        /// Element name for this core in serialized XML.
        /// </summary>
        public override string XmlNodeTagName
        {
            get
            {
                return "core";
            }
        }
        /// <summary>
        /// Base fields are written first, then each value under its own tag. Uptime is written as
        /// its value at the moment of serialization. FromXmlNode reads back neither the start time
        /// nor the uptime, so they do not round-trip. The four contact codes and the plugin
        /// descriptors are written so that FromXmlNode can restore them.
        /// </summary>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, Description, _descriptionTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, ProductCopyright, _productCopyrightTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, ProductCredits, _productCreditsTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, ProductDevelopers, _productDevelopersTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, ProductName, _productNameTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, ProductTrademark, _productTrademarkTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, ProductVersion, _productVersionTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _startDateTime, _startDateTimeTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, Uptime, _uptimeTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _productCustomerCode, _productCustomerTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _productDeveloperCode, _productDeveloperTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _productResellerCode, _productResellerTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _productTechSupportCode, _productTechSupportTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _pluginsDiscoveryKeys, _pluginsDiscoveryKeysTagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }
        /// <summary>
        /// Unlike the method descriptor, nothing here is wrapped, so reader exceptions propagate as
        /// they are. Missing tags fall back to string.Empty for the texts, new Version() (0.0) for
        /// the version and a fresh clone of the default code for each contact code. The plugin list
        /// is passed its current value and no separate fallback.
        /// </summary>
        public override void FromXmlNode(XmlNode nodo)
        {
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(681, "nodo", "Unable to deserialize because the given xml node is null");
            base.FromXmlNode(nodo);
            Description = SerializationProcessor.FromParentXmlNode_String(nodo, _descriptionTagName, string.Empty);
            ProductCopyright = SerializationProcessor.FromParentXmlNode_String(nodo, _productCopyrightTagName, string.Empty);
            ProductCredits = SerializationProcessor.FromParentXmlNode_String(nodo, _productCreditsTagName, string.Empty);
            ProductDevelopers = SerializationProcessor.FromParentXmlNode_String(nodo, _productDevelopersTagName, string.Empty);
            ProductName = SerializationProcessor.FromParentXmlNode_String(nodo, _productNameTagName, string.Empty);
            ProductTrademark = SerializationProcessor.FromParentXmlNode_String(nodo, _productTrademarkTagName, string.Empty);
            ProductVersion = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<Version>(nodo, new Version(), _productVersionTagName, new Version());
            _productTechSupportCode = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<MITEBEX_StringCode>(nodo, _productTechSupportCode, _productTechSupportTagName, (MITEBEX_StringCode)_defaultDeveloperCode.Clone());
            _productCustomerCode = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<MITEBEX_StringCode>(nodo, _productCustomerCode, _productCustomerTagName, (MITEBEX_StringCode)_defaultDeveloperCode.Clone());
            _productDeveloperCode = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<MITEBEX_StringCode>(nodo, _productDeveloperCode, _productDeveloperTagName, (MITEBEX_StringCode)_defaultDeveloperCode.Clone());
            _productResellerCode = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<MITEBEX_StringCode>(nodo, _productResellerCode, _productResellerTagName, (MITEBEX_StringCode)_defaultDeveloperCode.Clone());
            // This list is what LoadPlugins iterates during Initialize.
            _pluginsDiscoveryKeys = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<MITEBEX_PluginDescriptorsList>(nodo, _pluginsDiscoveryKeys, _pluginsDiscoveryKeysTagName);
        }
        #endregion

        #region Plugins
        
        private const string _pluginsDiscoveryKeysTagName = "plugins";

        private MITEBEX_PluginDescriptorsList _pluginsDiscoveryKeys = new MITEBEX_PluginDescriptorsList();

        /// <summary>
        /// base.Initialize is handed the identity and runs before any plugin calls
        /// Connect(Identity). A failure in either step is rethrown as 1175, with the key and data
        /// source in the message and the cause kept as inner exception.
        /// </summary>
        public override void Initialize(MITEBEX_ICode k, MITEBEX_IDAL ds, MITEBEX_IIdentityProfile identity)
        {
            try
            {
                base.Initialize(k, ds, identity);
                // must load plugins
                LoadPlugins();
            }
            catch (Exception e)
            {
                throw new MITEBEX_ServiceException(1175, this, "Initialization error for key '" + k + "' using datasource " + ds, e);
            }
        }
        /// <summary>
        /// Plugins are created in list order. The first failure stops the loop, and plugins created
        /// before it stay connected. For example, an unresolvable type name raises 1282, which is
        /// wrapped here as 682 and then by Initialize as 1175.
        /// </summary>
        protected virtual void LoadPlugins()
        {
            foreach (MITEBEX_PluginDescriptor curPlugDesc in _pluginsDiscoveryKeys)
            {
                string currentPluginClassAssemblyQualifiedName = curPlugDesc.AssemblyQualifiedName;
                string currentPluginClassKeyCodeString = curPlugDesc.CodeString;
                try
                {
                    // Type.GetType with a plain string returns null rather than throwing when the
                    // type cannot be found, hence the explicit check.
                    Type pluginType = Type.GetType(currentPluginClassAssemblyQualifiedName);
                    if (pluginType == null)
                        throw new MITEBEX_InvalidOperationException(1282, "Cannot resolve the class type for the plugin " + currentPluginClassAssemblyQualifiedName);
              
                    // Goes through the virtual GetPluginConstructor, so a subclass can choose the
                    // constructor, but the Invoke call below always passes the core and the code
                    // string.
                    ConstructorInfo pluginConstructor = GetPluginConstructor(pluginType);
                    if (pluginConstructor == null)
                        throw new MITEBEX_InvalidOperationException(1233, "Unable to resolve the constructor for plugin type " + pluginType.AssemblyQualifiedName);
                    // Invoke plugin creation
                    MITEBEX_IPlugin plugin = (MITEBEX_IPlugin)pluginConstructor.Invoke(new object[] { this, currentPluginClassKeyCodeString });
                    // No reference to the plugin is kept here. The plugin receives the core
                    // through its constructor argument.
                    plugin.Connect(Identity);
                }
                catch (Exception pe)
                {
                    throw 
                        new MITEBEX_InvalidOperationException
                        (
                            682, 
                            string.Format
                                (
                                    "Unable to attach the plugin '{0}'",
                                    MITEBEX_Utils.SafeCastToString(currentPluginClassAssemblyQualifiedName)
                                ),
                            pe
                        );
                }
            }
        }
        
        #endregion

        #region Scripting
        /// <summary>
        /// Filled by the first lookup that finds the subsystem. A null result is not kept, so a
        /// later call searches again.
        /// </summary>
        private MITEBEX_ScriptingSubSystem _lazyScriptingSubSystem = null;

        /// <summary>
        /// The base attach runs first. Only services with XML scripting capabilities are forwarded
        /// to the scripting subsystem.
        /// </summary>
        public override void Attach(MITEBEX_IService s)
        {
            base.Attach(s);
            if (s is MITEBEX_IHasXmlScriptingCapabilities)
                SubscribeScriptingCapabilities((MITEBEX_IHasXmlScriptingCapabilities)s);
        }

        /// <summary>
        /// Does nothing when no scripting subsystem is found, so a capability attached before that
        /// subsystem exists is not subscribed.
        /// </summary>
        public void SubscribeScriptingCapabilities(MITEBEX_IHasXmlScriptingCapabilities scriptEngine)
        {
            MITEBEX_ScriptingSubSystem scriptingSubSystem = GetScriptingSubSystem();
            if (scriptingSubSystem != null)
                scriptingSubSystem.SubscribeScriptingCapabilities(scriptEngine);
        }

        private MITEBEX_ScriptingSubSystem GetScriptingSubSystem()
        {
            if (_lazyScriptingSubSystem == null)
                _lazyScriptingSubSystem = this.FindService<MITEBEX_ScriptingSubSystem>();
            return _lazyScriptingSubSystem;
        }

        #endregion

        /// <summary>
        /// Plugins must expose a public constructor taking (MITEBEX_IPluginsHost, string); the core
        /// passes itself and the descriptor code string.
        /// </summary>
        protected virtual ConstructorInfo GetPluginConstructor(Type pluginType)
        {
            // Returns null when no public constructor accepts these two parameters, which
            // LoadPlugins reports as 1233.
            return pluginType.GetConstructor(new Type[] { typeof(MITEBEX_IPluginsHost), typeof(string) });
        }
    }
}
