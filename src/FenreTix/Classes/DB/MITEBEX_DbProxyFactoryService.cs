/*
 * Holds a database connection string and connection type read from an XML configuration node, and
 * hands out new database proxies that carry both values. FromXmlNode resolves the type through the
 * dynamic assemblies cache, which it finds lazily through FindService, and falls back to
 * Type.GetType. It throws if the class name, the resolved type or the connection string is
 * missing. SerializeIntoXmlNode writes the same two values back, with an empty string when no type
 * is set. MITEBEX_DbProxyDependentService looks up this factory in its constructor and keeps one
 * proxy from it, so the factory must be findable from the parent service by then.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using log4net;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.DB
{
    [ComVisible(true)]
    public class MITEBEX_DbProxyFactoryService : MITEBEX_Service, MITEBEX_IDBConnectionManager
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MITEBEX_DbProxyFactoryService));

        /// <summary>
        /// Filled on the first read of AssemblyCache. If FindService returns null, the lookup runs
        /// again on every later read.
        /// </summary>
        private MITEBEX_DynamicAssembliesCache _lazyAssemblyCache;

        public String ConnectionString { get; set; }

        public Type ConnectionType { get; set; }

        public MITEBEX_DynamicAssembliesCache AssemblyCache
        {
            get
            {
                if (_lazyAssemblyCache == null)
                {
                    _lazyAssemblyCache = FindService<MITEBEX_DynamicAssembliesCache>();
                }

                return _lazyAssemblyCache;
            }
        }


        public MITEBEX_DbProxyFactoryService(MITEBEX_IService o) : base(o) {}

        #region MITEBEX_IService members

        public override String Name
        {
            get { return "Database Proxy Service"; }
        }

        public override string XmlNodeTagName
        {
            get { return "dbConnMan"; }
        }

        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);

            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, ConnectionString, "connectionString", MITEBEX_TypeSerializationMode.DontSerialize);

            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, ConnectionType == null ? string.Empty : ConnectionType.AssemblyQualifiedName, "connectionClassName", MITEBEX_TypeSerializationMode.DontSerialize);
        }

        public override void FromXmlNode(XmlNode nodo)
        {
            base.FromXmlNode(nodo);

            var connectionClassName = SerializationProcessor.FromParentXmlNode_String(nodo, "connectionClassName", string.Empty);

            _log.Info("connectionClassName = " + connectionClassName);

            if(!connectionClassName.HasReadableContent())
                throw new MITEBEX_InvalidOperationException(355909346934, "Cannot load a '" + Name + "' service without a valid connection class name");

            // With no cache, this step is skipped and the type comes only from Type.GetType below.
            if (AssemblyCache != null)
            {
                ConnectionType = AssemblyCache.GetType(connectionClassName, true);    
                
                _log.Info("ConnectionType(1) = " + ConnectionType);
            }

            // ConnectionType is still null here when no cache was found or when the cache lookup
            // returned null. Type.GetType(string) returns null for an unknown name instead of
            // throwing, which is why the null check follows.
            if (ConnectionType == null)
            {
                ConnectionType = Type.GetType(connectionClassName);

                _log.Info("ConnectionType(2) = " + ConnectionType);
            }

            if (ConnectionType == null)
                throw new MITEBEX_InvalidOperationException(3475467567, "Cannot load an '" + Name + "' without a valid connection class");

            // The connection string is read only after the type resolves, so a missing type is
            // reported ahead of a missing string.
            ConnectionString = SerializationProcessor.FromParentXmlNode_String(nodo, "connectionString", string.Empty);

            _log.Info("ConnectionString present = " + ConnectionString.HasReadableContent());

            if (!ConnectionString.HasReadableContent())
                throw new MITEBEX_InvalidOperationException(239967979797, "Cannot load a '" + Name + "' service without a valid connection string");
        }

        #endregion

        /// <summary>
        /// Each call builds a separate proxy from the current string and type. A proxy made before
        /// a later FromXmlNode keeps the values it was given.
        /// </summary>
        public MITEBEX_IDatabaseProxy GetNewProxy()
        {
            return new MITEBEX_DatabaseProxy
            {
                ConnectionString = ConnectionString,
                ConnectionType = ConnectionType
            };
        }
    }




    [ComVisible(true)]
    public abstract class MITEBEX_DbProxyDependentService : MITEBEX_Service
    {
        /// <summary>
        /// Assigned once, in the constructor, and never null after construction succeeds.
        /// </summary>
        public MITEBEX_IDatabaseProxy DatabaseProxy { get; private set; }

        public MITEBEX_DbProxyDependentService(MITEBEX_IService parent) : base(parent)
        {
            // The factory service must already be reachable from the parent, or construction fails
            // with 34536677000.
            var dbProxyFactoryService = FindService<MITEBEX_DbProxyFactoryService>();

            if(dbProxyFactoryService == null)
                throw new MITEBEX_InvalidOperationException(34536677000, "Cannot generate a '"+ Name +"' without a valid db proxy service");

            DatabaseProxy = dbProxyFactoryService.GetNewProxy();

            if(DatabaseProxy == null)
                throw new MITEBEX_InvalidOperationException(532587657, "Cannot generate a '" + Name + "' without a valid db proxy");
        }
    }
}
