using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes.DB;

using log4net;

namespace Due.Data
{
    /// <summary>
    ///  Contains descriptive info about a type of database connection
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Due_DbConnectionTypeDescriptor : Due.Sys.Due_IHasDescription
    {
        /// <summary>
        /// Gets or sets an alias representing a number of standard connection types
        /// </summary>
        public Due_DbConnectionTypeAliases ConnectionTypeAlias { get; set; }

        /// <summary>
        /// Gets or sets a connection type wrapper
        /// </summary>
        public Due_ConnectionTypeAttribute ConnectionTypeWrapper { get; set; }

        /// <summary>
        /// Gets or sets a humaning readable description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets an uri of an image representing a connection type
        /// </summary>
        public string ImageUri { get; set; }
    }

    [ComVisible(true)] 
    public class Due_DataSetToXmlConverter
    {
        /// <summary>
        /// Serializes the <see cref="DataSet"/> as a <see cref="XmlDocument" /> converted to a string.
        /// </summary>
        public string ToXmlDocumentString(DataSet ds, XmlNode[] metaDataNodes)
        {
            // Same as ToXmlDocument, returned as markup text.
            return ToXmlDocument(ds, metaDataNodes).OuterXml;
        }

        /// <summary>
        /// Serializes the <see cref="DataSet"/> as a <see cref="XmlDocument" />.
        /// This method is a container of a container of a data set and its meta data.
        /// </summary>
        public XmlDocument ToXmlDocument(DataSet ds)
        {
            // Builds a soapMethod root holding the schema, data and metaData children, in that
            // order, so readers can rely on the position of each child.
            XmlDocument retDoc = GetRetXmlDocument();

            XmlDocument schemaDoc = GetDataSetSchemaXmlDocument(ds);
            XmlNode schemaImportedNode = retDoc.ImportNode(schemaDoc.DocumentElement, true);
            retDoc.DocumentElement.AppendChild(schemaImportedNode);

            XmlDocument dsDoc = GetDataSetXmlDocument(ds);
            XmlNode dsImportedNode = retDoc.ImportNode(dsDoc.DocumentElement, true);
            retDoc.DocumentElement.AppendChild(dsImportedNode);

            XmlDocument metaDoc = GetDataSetMetaDataXmlDocument(ds, null);
            XmlNode imKey = retDoc.ImportNode(metaDoc.DocumentElement, true);
            retDoc.DocumentElement.AppendChild(imKey);
            
            return retDoc;
        }

        /// <summary>
        /// Serializes the <see cref="DataSet"/> as a <see cref="XmlDocument" />.
        /// </summary>
        public XmlDocument ToXmlDocument(DataSet ds, XmlNode[] metaDataNodes)
        {
            XmlDocument retDoc = GetRetXmlDocument();

            XmlDocument schemaDoc = GetDataSetSchemaXmlDocument(ds);
            XmlNode schemaImportedNode = retDoc.ImportNode(schemaDoc.DocumentElement, true);
            retDoc.DocumentElement.AppendChild(schemaImportedNode);

            XmlDocument dsDoc = GetDataSetXmlDocument(ds);
            XmlNode dsImportedNode = retDoc.ImportNode(dsDoc.DocumentElement, true);
            retDoc.DocumentElement.AppendChild(dsImportedNode);

            XmlDocument metaDoc = GetDataSetMetaDataXmlDocument(ds, metaDataNodes);
            XmlNode imKey = retDoc.ImportNode(metaDoc.DocumentElement, true);
            retDoc.DocumentElement.AppendChild(imKey);
            
            return retDoc;
        }

        /// <summary>
        /// Returns an empty metaData element when no nodes are passed in; the nodes are imported,
        /// so the caller's nodes remain unchanged.
        /// </summary>
        protected virtual XmlDocument GetDataSetMetaDataXmlDocument(DataSet ds, XmlNode[] metaDataNodes)
        {
            XmlDocument metaDoc = new XmlDocument();
            XmlNode metaDataRoot = metaDoc.CreateElement("metaData");
            metaDoc.AppendChild(metaDataRoot);

            if (metaDataNodes != null)
            {
                foreach (XmlNode aKey in metaDataNodes)
                {
                    XmlNode nKey = metaDoc.ImportNode(aKey, true);
                    metaDoc.DocumentElement.AppendChild(nKey);
                }
            }

            return metaDoc;
        }

        protected virtual XmlDocument GetRetXmlDocument()
        {
            XmlDocument retDoc = new XmlDocument();
            XmlNode retRoot = retDoc.CreateElement("soapMethod");
            retDoc.AppendChild(retRoot);

            return retDoc;
        }

        protected virtual XmlDocument GetDataSetXmlDocument(DataSet ds)
        {
            string dsXml = ds.GetXml();

            XmlDocument dsDoc = new XmlDocument();
            dsDoc.LoadXml(dsXml);

            return dsDoc;
        }

        /// <summary>
        /// Wraps the XSD root element inside a schema element so the schema has its own container
        /// under soapMethod.
        /// </summary>
        protected virtual XmlDocument GetDataSetSchemaXmlDocument(DataSet ds)
        {
            string schema = ds.GetXmlSchema();

            XmlDocument schemaDoc = new XmlDocument();
            schemaDoc.LoadXml(schema);

            XmlNode schemaRoot = schemaDoc.DocumentElement;

            // RemoveAll detaches the root from this document, so it can be appended under the new
            // schema element within the same document.
            schemaDoc.RemoveAll();
            XmlNode schemaKey = schemaDoc.CreateElement("schema");
            schemaKey.AppendChild(schemaRoot);
            schemaDoc.AppendChild(schemaKey);
            return schemaDoc;
        }
    }

    /// <summary>
    /// Supplies standard connection methods to a database. 
    /// This class is a delegated provider manager
    /// </summary>
    [ComVisible(true)]
    public sealed class Due_ConnectionManager : Sys.Due_BaseManager, Due_IConnectionManager
    {
        /// <summary>
        /// Absolute application configuration key related with
        /// the global connection string setting
        /// </summary>
        public const string ConnectionStringAbsoluteConfigKey = "GlobalConnectionString";

        /// <summary>
        /// Absolute application configuration key related with
        /// the global connection type setting
        /// </summary>
        public const string ConnectionTypeAbsoluteConfigKey = "GlobalConnectionStringType";

        private static ILog _log = LogManager.GetLogger(typeof (Due_ConnectionManager));
        private Due_IDbConnectionProvider _delegatedProvider;

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public Due_ConnectionManager()
        {
            // Failures here are logged and swallowed, so the manager may be built with no provider
            // and GetNewConnection then returns null.
            TryInitializeConnectionProviderUsingConfigurationSettings();
        }

        /// <summary>
        /// Creates a new instance based on a delegated provider
        ///    
        /// </summary>
        /// <param name="delegatedProvider">The delegated provider</param>
        public Due_ConnectionManager(Due_IDbConnectionProvider delegatedProvider)
        {
            if (delegatedProvider == null)
            {
                // The parameter name in the exception does not match the argument name
                // "delegatedProvider".
                throw new ArgumentNullException("delegateProvider", "Cannot use a null delegated provider");
            }

            _log.Debug("Using delegated connection provider " + delegatedProvider);
            _delegatedProvider = delegatedProvider;
        }

        public int CommandTimeout
        {
            // The setting is in seconds and defaults to 3600 when not configured.
            get { return this.GetAbsoluteSetting("CommandTimeout", Due_DbUtils.DEFAULT_COMMAND_TIMEOUT); }
        }

        public string ConnectionString
        {
            get
            {
                if (_delegatedProvider == null)
                {
                    throw new InvalidOperationException("Cannot get the connection string, since no delegated provider has been set");
                }

                // A new connection is created only to read its string and is not disposed here;
                // the same happens in ConnectionType.
                IDbConnection cn = _delegatedProvider.GetNewConnection();

                if (cn == null)
                {
                    return null;
                }

                return cn.ConnectionString;
            }
        }

        public string ConnectionType
        {
            get
            {
                if (_delegatedProvider == null)
                {
                    throw new InvalidOperationException("Cannot get the connection type, since no delegated provider has been set");
                }

                IDbConnection cn = _delegatedProvider.GetNewConnection();

                if (cn == null)
                {
                    return null;
                }

                // The full assembly-qualified type name is stored so the type can be resolved
                // again from configuration.
                return cn.GetType().AssemblyQualifiedName;
            }
        }

        public bool IsDelegatingConnectionGeneration
        {
            get { return _delegatedProvider != null; }
        }

        /// <summary>
        /// Set the connection provider of the connection manager
        /// </summary>
        /// <param name="delegatedProvider">The delegated provider</param>
        public void SetConnectionProvider(Due_IDbConnectionProvider delegatedProvider)
        {
            // Null is allowed here and turns delegation off.
            _delegatedProvider = delegatedProvider;
        }

        /// <summary>
        /// Copy the current connection settings to configuration
        /// </summary>
        public void CopyConnectionSettingsToConfiguration()
        {
            _log.Debug("Copying connection settings to configuration....");
            // Checks first that a connection can be made, so the ConnectionType and
            // ConnectionString getters below do not throw or give null.
            if (GetNewConnection() == null)
            {
                string error = "Cannot copy connection settings to configuration, because the manager is not able to generate a valid connection";
                _log.Error(error);
                throw new InvalidOperationException(error);
            }
            _log.Debug("Copying connection type " + ConnectionType + " to configuration....");
            // The type is written before the string, and both are read back under these keys at
            // construction.
            ConfigManager.ManagerConfigurationSettings[ConnectionTypeAbsoluteConfigKey] = ConnectionType;

            _log.Debug("Copying connection string to configuration....");
            ConfigManager.ManagerConfigurationSettings[ConnectionStringAbsoluteConfigKey] = ConnectionString;
        }

        /// <summary>
        /// Try and intializate a connection using the configuration settings
        /// </summary>
        private void TryInitializeConnectionProviderUsingConfigurationSettings()
        {
            try
            {
                _log.Info("Trying initializing connection provider using configuration settings...");

                string connectionType = ConfigManager.ManagerConfigurationSettings[ConnectionTypeAbsoluteConfigKey];

                // Both the type and the string must have content; if either is missing the manager
                // stays without a provider and only a warning is logged.
                if (!Utils.Due_StringUtils.HasContent(connectionType))
                {
                    _log.Warn("Cannot generate a new connection provider without a valid connection type.");
                    return;
                }
                _log.Debug("Connection Type=" + connectionType);

                string connectionString = ConfigManager.ManagerConfigurationSettings[ConnectionStringAbsoluteConfigKey];
                if (!Utils.Due_StringUtils.HasContent(connectionString))
                {
                    _log.Warn("Cannot generate a new connection provider without a valid connection string.");
                    return;
                }
                _log.Debug("Connection String read from configuration");

                _delegatedProvider = Due.Data.Due_DbUtils.GetNewConnectionProvider(connectionString, connectionType);

                if(_delegatedProvider == null)
                {
                    _log.Warn("No delegate provider generated using the configuration settings");
                } else
                {
                    _log.Info("Delegate provider correctly generated using the configuration settings");
                }
            }
            catch (Exception ex)
            {
                _log.Error("Cannot generate a connection provider using configuration settings. The application will continue anyway:" + ex, ex);
            }
        }

        /// <summary>
        /// Generates a new generic IDbConnection
        /// </summary>
        /// <returns>The connection object</returns>
        public IDbConnection GetNewConnection()
        {
            if (_delegatedProvider == null)
            {
                return null;
            }

            return _delegatedProvider.GetNewConnection();
        }

        /// <summary>
        /// Generates a new OLE DB connection
        /// </summary>
        /// <returns>The connection object</returns>
        public OleDbConnection GetNewOleDbConnection()
        {
            return Due_DbUtils.GetNewOleDbConnection(GetNewConnection());
        }

        /// <summary>
        /// Generates a new SQL Server connection
        /// </summary>
        /// <returns>A Sql Connection</returns>
        public SqlConnection GetNewSqlConnection()
        {
            return Due_DbUtils.GetNewSqlConnection(GetNewConnection());
        }

        /// <summary>
        /// Generates a new connection starting from a general wrapper
        /// </summary>
        /// <param name="connectionType">The wrapped connection type</param>
        /// <param name="containerType">The containerType. Some connection wrappers need a custom container</param>
        public IDbConnection GetNewConnection(Due_DbConnectionTypeAliases connectionType, Type containerType)
        {
            // containerType is not used. Only SqlServer and OleDB are supported; any other alias
            // throws.
            switch (connectionType)
            {
                case Due_DbConnectionTypeAliases.SqlServer:
                    return GetNewSqlConnection();

                case Due_DbConnectionTypeAliases.OleDB:
                    return GetNewOleDbConnection();

                default: throw new InvalidOperationException("Cannot handle connection type conversion to " + connectionType);
            }
        }

        /// <summary>
        /// Clear any configuration setting related to connection type and string
        /// </summary>
        public void ClearGlobalConnectionString()
        {
            // Setting both keys to null means a later default-constructed manager starts with no
            // provider.
            ConfigManager.ManagerConfigurationSettings[ConnectionTypeAbsoluteConfigKey] = null;
            ConfigManager.ManagerConfigurationSettings[ConnectionStringAbsoluteConfigKey] = null;
        }
    }

    /// <summary>
    /// Wraps the name of the database connection type, in order  to get strong typing
    /// for connection generation through configuration settings
    /// </summary>
    [ComVisible(true)]
    public sealed class Due_ConnectionTypeAttribute : Attribute
    {
        private Type _connectionType;

        public Due_ConnectionTypeAttribute(Type connectionType)
        {
            ConnectionType = connectionType;
        }

        /// <summary>
        /// Get or set the assembly qualified name of a connection type.
        /// The type must derive from <see cref="IDbConnection"/>
        /// </summary>
        public Type ConnectionType
        {
            get { return _connectionType; }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Cannot set a null connection type");
                }

                // The type must implement IDbConnection, and it is checked here so errors show up
                // when the attribute is built, not later when a connection is made.
                if (typeof (IDbConnection).IsAssignableFrom(value) == false)
                {
                    throw new ArgumentException("'" + value.AssemblyQualifiedName + "' doesn't inherit from '" + typeof (IDbConnection).AssemblyQualifiedName + "'", "value");
                }

                _connectionType = value;
            }
        }
    }

    [ComVisible(true)] 
    public static class Due_DataSetUtils
    {
        #region Constants and Fields

        private const string taTail = "TableAdapter";

        private const string dataTableTail = "DataTable";

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Due_DataSetUtils));

        #endregion

        /// <summary>
        /// Retrieves and fills all tables associated with table adapters contained in the specified namespace
        /// </summary>
        /// <param name="dataSet">The <see cref="DataSet"/>. Usually he is expected to be a typed DataSet</param>
        /// <param name="tableAdaptersNamespace">The namespace containing table adapters</param>
        public static List<KeyValuePair<System.ComponentModel.Component,System.Data.DataTable>> FillAllTables(System.Data.DataSet dataSet, string tableAdaptersNamespace)
        {
            List<KeyValuePair<System.ComponentModel.Component, System.Data.DataTable>> ret = new List<KeyValuePair<Component, DataTable>>();

            String dataSetNamespace = dataSet.GetType().Namespace;

            if (_logger.IsDebugEnabled)
            {
                _logger.DebugFormat("dataSetNamespace={0}", dataSetNamespace);
            }

            System.Reflection.Assembly cubeDataSetAssembly = dataSet.GetType().Assembly;

            if (_logger.IsDebugEnabled)
            {
                _logger.DebugFormat("dataSetAssembly = {0}",cubeDataSetAssembly.FullName);
            }
         
            Type[] types = cubeDataSetAssembly.GetTypes();

            if(_logger.IsDebugEnabled)
            {
                _logger.DebugFormat("Found {0} types", types.Length);
            }

            foreach(Type t in types)
            {
                // Matches by naming convention: types in the given namespace, whose name ends in
                // "TableAdapter", that derive from Component.
                if(t.Namespace == tableAdaptersNamespace && t.Name.EndsWith(taTail) && (typeof(System.ComponentModel.Component).IsAssignableFrom(t)))
                {
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.DebugFormat("Filling using table adapter {0}", t.AssemblyQualifiedName);
                    }

                    System.Data.DataTable dataTable = GetDataTable(dataSet, cubeDataSetAssembly, t);

                    // Each adapter needs a public parameterless constructor; the adapters are
                    // returned and not disposed here.
                    System.ComponentModel.Component dataTableAdapter = (System.ComponentModel.Component)Activator.CreateInstance(t);

                    if(_logger.IsDebugEnabled)
                    {
                        _logger.DebugFormat("Created data table adapter {0}" , dataTableAdapter);
                    }

                    Type dataTableType = dataTable.GetType();

                    MethodInfo fillMethod = GetFillMethod(t, dataTableType);

                    Fill(dataTable, dataTableAdapter, fillMethod);

                    ret.Add(new KeyValuePair<System.ComponentModel.Component,System.Data.DataTable>(dataTableAdapter, dataTable));
                }
            }

            return ret;
        }

        /// <summary>
        /// Fills a <see cref="DataTable"/> using the specified <see cref="DataTableAdapter"/>
        /// </summary>
        /// <param name="dataTable">The <see cref="DataTable"/></param>
        /// <param name="dataTableAdapter">The <see cref="DataTableAdapter"/></param>
        private static void Fill(System.Data.DataTable dataTable, System.ComponentModel.Component dataTableAdapter, MethodInfo dataTableAdapterFillMethod)
        {
            if (_logger.IsDebugEnabled)
            {
                _logger.DebugFormat("Filling data table {0}...", dataTable.TableName);
            }

            dataTableAdapterFillMethod.Invoke(dataTableAdapter, new object[] { dataTable });

            if (_logger.IsDebugEnabled)
            {
                _logger.DebugFormat("Filled data table {0}", dataTable.TableName);
            }
        }

        /// <summary>
        /// Gets the fill method of a table adapter
        /// </summary>
        /// <param name="dataTableAdapterType">The data table adapter type</param>
        /// <param name="dataTableType">The data table type</param>
        /// <returns>The table adapter fill method</returns>
        private static MethodInfo GetFillMethod(Type dataTableAdapterType, Type dataTableType)
        {
            // Looks only for a public Fill that takes exactly the typed table; overloads with
            // other parameters are ignored.
            System.Reflection.MethodInfo ret = dataTableAdapterType.GetMethod("Fill", new Type[] { dataTableType });

            if(ret == null)
            {
                string error = String.Format("Cannot find a 'Fill' method inside {0}", dataTableAdapterType.FullName);

                if(_logger.IsErrorEnabled)
                {
                    _logger.Error(error);
                }
                throw new InvalidOperationException(error);
            }

            if(_logger.IsDebugEnabled)
            {
                _logger.DebugFormat("Found fill method {0}", ret.Name);
            }

            return ret;
        }


        /// <summary>
        /// Retrieves a data table starting from a table adapter type
        /// </summary>
        /// <param name="dataSet">The <see cref="DataSet"/></param>
        /// <param name="cubeDataSetAssembly">The <see cref="Assembly"/> containing the <see cref="DataSet"/></param>
        /// <param name="t">The table adapter type</param>
        /// <returns>The data table</returns>
        private static DataTable GetDataTable(DataSet dataSet, Assembly cubeDataSetAssembly, Type t)
        {
            // Strips the suffix, for example "OrdersTableAdapter" becomes "Orders", which then
            // points to the nested type "MyDataSet+OrdersDataTable" and to the property "Orders".
            string tableName = t.Name.Substring(0, t.Name.Length - taTail.Length);

            string dtTypeName = dataSet.GetType().FullName + "+" + tableName + dataTableTail;

            // throwOnError is true, so a missing type throws a TypeLoadException and the null
            // check below is never reached.
            System.Type dtType = cubeDataSetAssembly.GetType(dtTypeName,true,false);

            if(dtType == null)
            {
                string error = string.Format("Cannot find the data table type {0} inside {1}", dtTypeName , cubeDataSetAssembly.FullName);
                if(_logger.IsErrorEnabled)
                {
                    _logger.Error(error);
                }

                throw new InvalidOperationException(error);
            }

            return (DataTable)dataSet.GetType().GetProperty(tableName,dtType).GetValue(dataSet,null);
        }


        /// <summary>
        /// Converts a generic <see cref="DbDataReader" /> into a <see cref="DataTable" />.
        /// </summary>
        public static DataTable ToDataTable(DbDataReader reader)
        {
            DataTable ret = new DataTable();

            bool isFirstRow = true;

            // Columns are built from the first record; when the reader has no rows, the table has
            // no columns at all.
            foreach (object obj in reader)
            {
                if (obj != null)
                {
                    System.Data.Common.DbDataRecord rec = obj as System.Data.Common.DbDataRecord;
                    if (isFirstRow)
                    {
                        int startCol = 0;

                        // Every record is assumed to be a DbDataRecord; any other object makes rec
                        // null and throws.
                        for (int i = startCol; i < rec.FieldCount; i++)
                        {
                            string fieldName = MITEBEX_UtilsDB.GetUniqueColumnName(ret, rec.GetName(i));
                            Type fieldType = rec.GetFieldType(i);

                            ret.Columns.Add(new DataColumn(fieldName, fieldType));
                        }

                        isFirstRow = false;
                    }

                    DataRow dr = ret.NewRow();

                    for (int i = 0; i < rec.FieldCount; i++)
                    {
                        dr[i] = rec.GetValue(i);
                    }

                    ret.Rows.Add(dr);
                }
            }

            return ret;
        }

        /// <summary>
        /// Converts a generic <see cref="DbDataReader" /> into a <see cref="DataSet" />.
        /// </summary>
        public static DataSet ToDataSet(DbDataReader reader)
        {
            DataSet ret = new DataSet();

            // Adds one table per result set; a result set without a schema, such as a non-query
            // statement, becomes a one-row RowsAffected table.
            do
            {
                DataTable schemaTable = reader.GetSchemaTable();

                DataTable dataTable = new DataTable();

                if (schemaTable != null)
                {
                    for (int i = 0; i < schemaTable.Rows.Count; i++)
                    {
                        DataRow dataRow = schemaTable.Rows[i];
                        DataColumn dataColumn = new DataColumn(MITEBEX_UtilsDB.GetUniqueColumnName(dataTable, (string)dataRow["ColumnName"]), (Type)dataRow["DataType"]);

                        dataTable.Columns.Add(dataColumn);
                    }
                    ret.Tables.Add(dataTable);

                    
                    while (reader.Read())
                    {
                        DataRow dataRow = dataTable.NewRow();

                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            dataRow[i] = reader.GetValue(i);
                        }

                        dataTable.Rows.Add(dataRow);
                    }
                } else
                {
                    var rowsAffectedColumn = new DataColumn("RowsAffected");
                    dataTable.Columns.Add(rowsAffectedColumn);
                    ret.Tables.Add(dataTable);

                    var dataRow = dataTable.NewRow();
                    // RecordsAffected is -1 for SELECT statements and covers all statements in the
                    // batch, not only this result.
                    dataRow[0] = reader.RecordsAffected;
                    dataTable.Rows.Add(dataRow);
                }
            }
                while (reader.NextResult());

            return ret;
        }
    }
}
