/*
 * Stores and reads XML documents in a SQL database, keyed by string codes, with every operation
 * driven by a command text held in a property. Each operation gets a connection from
 * GetNewConnection, which tries a cached database proxy first, then ConnectionString, and then a
 * proxy factory service found through Parent, whose proxy it caches. Commands take the key's Value
 * as "@PK", and saves also take the XML as "@Content"; affected-row counts are checked and a
 * mismatch throws. FromXmlNode fills the connection string and command texts, and
 * SerializeInfoIntoXmlNode writes them back, so they must be set before any data operation runs.
 * The resource methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DB;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using System.Data.Common;
using System.Data;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.IO;

namespace FenreTix.Classes.DataSource
{
	/// <summary>
	/// DAL realizzato con il manager del database condiviso.
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_DbXmlDAL : MITEBEX_DAL, MITEBEX_IDbDAL
	{
		#region Costanti
		/// <summary>
		/// XML tag names that FromXmlNode reads and SerializeInfoIntoXmlNode writes, one per public
		/// property; renaming one changes the configuration format that both methods expect.
		/// </summary>
		private const string _connectionStringTagName = "connectionString";
		private const string _saveCommandAllowOverwriteTagName = "saveAllowOverwriteCommand";
		private const string _saveCommandAllowOverwriteWithBackupTagName = "saveAllowOverwriteWithBackupCommand";
		private const string _saveCommandDontAllowOverwriteTagName = "saveDontAllowOverwriteCommand";
		private const string _loadCommandTagName = "loadCommand";
		private const string _deleteCommandTagName = "deleteCommand";
		private const string _getAllCodesCommandTagName = "getAllCodesCommand";

		private const string _getAllResourcesCodesCommandTagName = "getAllResourcesCodesCommand";

		private const string _getAllBackupCodesCommandTagName = "getAllBackupCodesCommand";
		private const string _checkDataExistenceCommandTagName = "checkDataExistenceCommand";
		private const string _checkBackupDataExistenceCommandTagName = "checkBackupDataExistenceCommand";
		private const string _loadBackupDataCommandTagName = "loadBackupDataCommand";
		private const string _deleteBackupDataCommandTagName = "deleteBackupDataCommand";
		#endregion Costanti
		#region Variabili di stato
		/// <summary>
		/// Set only by GetNewConnection after a lookup through the factory service; once set, it
		/// takes precedence over ConnectionString for every later connection this instance opens.
		/// </summary>
		private MITEBEX_IDatabaseProxy _databaseProxy;
		#endregion Variabili di stato
		#region Costruttori
		public MITEBEX_DbXmlDAL(MITEBEX_IService environmentHook) : base(environmentHook)
		{ }
		#endregion Costruttori
		#region Proprietà pubbliche
		/// <summary>
		/// Used only while no proxy is cached: readable content yields a plain SqlConnection, while
		/// empty content sends GetNewConnection to the parent's proxy factory service.
		/// </summary>
		public string ConnectionString { get; set; }
		public string SaveAllowOverwriteWithBackupCommand { get; set; }
		public string SaveDontAllowOverwriteCommand{get;set;}
		public string SaveAllowOverwriteCommand{get;set;}
		public string LoadCommand{get;set;}
		public string DeleteCommand{get;set;}
		public string GetAllCodesCommand{get;set;}
		public string CheckDataExistenceCommand { get; set; }
		public string CheckBackupDataExistenceCommand { get; set; }
		public string GetAllResourcesCodesCommand { get; set; }
		public string GetAllBackupCodesCommand { get; set; }
		public string LoadBackupDataCommand { get; set; }
		public string DeleteBackupDataCommand { get; set; }
		#endregion Proprietà pubbliche

		#region Metodi di istanza privati
		/// <summary>
		/// Returns a new, unopened connection; callers open it and close it themselves in their
		/// finally blocks.
		/// </summary>
		private IDbConnection GetNewConnection()
		{
			if (_databaseProxy != null)
				return _databaseProxy.GetNewConnection();
			if (MITEBEX_Utils.HasReadableContent(ConnectionString))
				return new SqlConnection(ConnectionString);
			else
			{
				// Parent must implement MITEBEX_IServiceProvider, or the cast throws
				// InvalidCastException. The service is looked up only when no proxy is cached and
				// ConnectionString has no readable content.
				MITEBEX_DbProxyFactoryService proxyService = ((MITEBEX_IServiceProvider)Parent).FindService<MITEBEX_DbProxyFactoryService>();
				if (proxyService != null)
				{
					// Caching the proxy means the service lookup happens at most once per
					// instance, and later calls return at the first check even if ConnectionString
					// is set afterwards.
					_databaseProxy = proxyService.GetNewProxy();
					return _databaseProxy.GetNewConnection();
				}
				else
					throw new MITEBEX_InvalidOperationException(1938623413L, "Cannot generate a valid DB connection");
			}
		}
		#endregion Metodi di istanza privati

		#region Metodi di istanza di MITEBEX_DAL
		protected override XmlNode ExecuteLoadData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
		{
			IDbConnection connection = GetNewConnection();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, LoadCommand);
				try
				{
					MITEBEX_UtilsDB.AddParameter(command, "@PK", DbType.String, ParameterDirection.Input, key.Value);
					connection.Open();
					// The cast requires the command to yield a SqlDataReader, so a proxy
					// connection from another provider would fail here with InvalidCastException.
					using (SqlDataReader reader = (SqlDataReader)command.ExecuteReader())
					{
						if (reader.Read())
						{
							XmlDocument doc = new XmlDocument();
							doc.Load(reader.GetSqlXml(0).CreateReader());
							// A new XmlDocument is created per load, so the returned element
							// belongs to its own document and is not shared between calls.
							return doc.DocumentElement;
						}
						else
							throw new MITEBEX_InvalidOperationException(8882002L, string.Format("Unable to load item with key '{0}' using command '{1}'", key, LoadCommand));
					}
				}
				finally
				{
					command.Dispose();
				}
			}
			finally
			{
				// Runs after the return value or exception is produced; the state check skips
				// Close when the failure came before connection.Open.
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
		}

		/// <summary>
		/// Dispatches on saveMode and returns zero or one backup code; a saveMode value not listed
		/// in the switch saves nothing and returns an empty array.
		/// </summary>
		protected override MITEBEX_IBackupCode[] ExecuteSaveData(XmlNode o, MITEBEX_ICode key, MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity)
		{
			List<MITEBEX_IBackupCode> backupCodes = new List<MITEBEX_IBackupCode>();
			switch (saveMode)
			{
				case MITEBEX_DataSourceSaveMode.DontAllowOverwrite:
					ExecuteSaveData_DontAllowOverwrite(o, key, identity);
					break;
				case MITEBEX_DataSourceSaveMode.AllowOverwrite:
					ExecuteSaveData_AllowOverwrite(o, key, identity);
					break;
				case MITEBEX_DataSourceSaveMode.AllowOverwriteWithBackup:
					// Backup saves need a backupable key because the returned backup code is built
					// from it; any other key type throws before a connection is opened.
					if (!(key is MITEBEX_IBackupableCode))
						throw new MITEBEX_ArgumentException(2004L, "Cannot save in backup mode, because a " + typeof(MITEBEX_IBackupableCode) + " code is requested, but a " + key.GetType() + " was given: " + key, "key");
					MITEBEX_IBackupCode backupCode = ExecuteSaveData_AllowOverwriteWithBackup(o, (MITEBEX_IBackupableCode)key, identity);
					if (backupCode != null)
						backupCodes.Add(backupCode);
					break;
			}
			return backupCodes.ToArray();
		}

		protected virtual MITEBEX_IBackupCode ExecuteSaveData_AllowOverwriteWithBackup(XmlNode o, MITEBEX_IBackupableCode key, MITEBEX_IIdentityProfile identity)
		{
			IDbConnection connection = GetNewConnection();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, SaveAllowOverwriteWithBackupCommand);
				MITEBEX_UtilsDB.AddParameter(command, "@PK", DbType.String, ParameterDirection.Input, key.Value);
				// The node's OuterXml is read again as an element fragment and wrapped in SqlXml
				// so it can be bound as an XML-typed parameter.
				SqlXml xml = new SqlXml(new XmlTextReader(o.OuterXml, XmlNodeType.Element, null));
				MITEBEX_UtilsDB.AddParameter(command, "@Content", DbType.Xml, ParameterDirection.Input, xml);
				IDbDataParameter out1 = MITEBEX_UtilsDB.AddParameter(command, "@BackupToken", DbType.String, ParameterDirection.Output, 19, (byte)0);
				connection.Open();
				int saved = command.ExecuteNonQuery();
				switch (saved)
				{
					case 1:
					case 2:
						// A null or DBNull token means no backup row was made, so the caller gets
						// no backup code and ExecuteSaveData adds nothing to its list.
						if (Convert.IsDBNull(out1.Value) || out1.Value == null)
							return null;
						string backupToken = (string)out1.Value;
						return new MITEBEX_BackupCode(key, backupToken);
					default:
						throw new MITEBEX_InvalidOperationException(2006L, "Wrong number of saved records. Expected=1 or 2. Actual=" + saved);
				}
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
		}

		protected virtual void ExecuteSaveData_AllowOverwrite(XmlNode o, MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
		{
			IDbConnection connection = GetNewConnection();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, SaveAllowOverwriteCommand);
				MITEBEX_UtilsDB.AddParameter(command, "@PK", DbType.String, ParameterDirection.Input, key.Value);
				SqlXml xml = new SqlXml(new XmlTextReader(o.OuterXml, XmlNodeType.Element, null));
				MITEBEX_UtilsDB.AddParameter(command, "@Content", DbType.Xml, ParameterDirection.Input, xml);
				connection.Open();
				int saved = command.ExecuteNonQuery();
				if (saved != 1)
				{
					throw new MITEBEX_InvalidOperationException(2005L, "Wrong number of saved records. Expected=1. Actual=" + saved);
				}
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
		}

		/// <summary>
		/// Built the same way as the overwrite variant; only the command text
		/// (SaveDontAllowOverwriteCommand) and the error code 2003 differ, so the command text
		/// itself decides whether an existing row blocks the save.
		/// </summary>
		private void ExecuteSaveData_DontAllowOverwrite(XmlNode o, MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
		{
			IDbConnection connection = GetNewConnection();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, SaveDontAllowOverwriteCommand);
				MITEBEX_UtilsDB.AddParameter(command, "@PK", DbType.String, ParameterDirection.Input, key.Value);
				SqlXml xml = new SqlXml(new XmlTextReader(o.OuterXml, XmlNodeType.Element, null));
				MITEBEX_UtilsDB.AddParameter(command, "@Content", DbType.Xml, ParameterDirection.Input, xml);
				connection.Open();
				int saved = command.ExecuteNonQuery();
				if (saved != 1)
				{
					throw new MITEBEX_InvalidOperationException(2003L, "Wrong number of saved records. Expected=1. Actual=" + saved);
				}
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
		}

		/// <summary>
		/// Requires at least one deleted row, so deleting a key that is not stored throws 2004
		/// rather than passing silently.
		/// </summary>
		protected override void ExecuteDeleteData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
		{
			IDbConnection connection = GetNewConnection();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, DeleteCommand);
				MITEBEX_UtilsDB.AddParameter(command, "@PK", DbType.String, ParameterDirection.Input, key.Value);
				connection.Open();
				int deleted = command.ExecuteNonQuery();
				if (deleted < 1)
					throw new MITEBEX_InvalidOperationException(2004L, "Wrong number of deleted records. Expected >= 1. Actual=" + deleted);
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
		}

		/// <summary>
		/// The command must return one int scalar: a positive value gives true and zero or a
		/// negative value gives false, while a null or non-int result fails at the unboxing cast.
		/// </summary>
		protected override bool ExecuteCheckDataExistence(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
		{
			IDbConnection connection = GetNewConnection();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, CheckDataExistenceCommand);
				MITEBEX_UtilsDB.AddParameter(command, "@PK", DbType.String, ParameterDirection.Input, key.Value);
				connection.Open();
				object result = command.ExecuteScalar();
				if((int)result > 0)
					return true;
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
			return false;
		}

		/// <summary>
		/// Each row's first column becomes a backup code; a query that returns no rows gives an
		/// empty array.
		/// </summary>
		public override MITEBEX_IBackupCode[] GetAllBackupCodes(MITEBEX_IBackupableCode itemKey)
		{
			IDbConnection connection = GetNewConnection();
			List<MITEBEX_IBackupCode> backupCodes = new List<MITEBEX_IBackupCode>(); 
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, GetAllBackupCodesCommand);
				MITEBEX_UtilsDB.AddParameter(command, "@PK", DbType.String, ParameterDirection.Input, itemKey.Value);
				connection.Open();
				IDataReader reader = command.ExecuteReader();
				while (reader.Read())
				{
					backupCodes.Add(new MITEBEX_BackupCode(reader.GetString(0)));
				}
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
			return backupCodes.ToArray();
		}

		/// <summary>
		/// A null backup key returns false before any connection is made; otherwise it follows the
		/// same scalar rule as ExecuteCheckDataExistence, using CheckBackupDataExistenceCommand.
		/// </summary>
		public override bool CheckBackupDataExistence(MITEBEX_IBackupCode backupKey)
		{
			if (backupKey == null)
				return false;
			IDbConnection connection = GetNewConnection();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, CheckBackupDataExistenceCommand);
				MITEBEX_UtilsDB.AddParameter(command, "@PK", DbType.String, ParameterDirection.Input, backupKey.Value);
				connection.Open();
				object result = command.ExecuteScalar();
				if ((int)result > 0)
					return true;
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
			return false;
		}

		/// <summary>
		/// Mirrors ExecuteLoadData but runs LoadBackupDataCommand with the backup code's Value,
		/// throwing 99992002 when no row comes back.
		/// </summary>
		public override XmlNode LoadBackupData(MITEBEX_IBackupCode backupKey)
		{
			IDbConnection connection = GetNewConnection();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, LoadBackupDataCommand);
				try
				{
					MITEBEX_UtilsDB.AddParameter(command, "@PK", DbType.String, ParameterDirection.Input, backupKey.Value);
					connection.Open();
					using (SqlDataReader reader = (SqlDataReader)command.ExecuteReader())
					{
						if (reader.Read())
						{
							XmlDocument doc = new XmlDocument();
							doc.Load(reader.GetSqlXml(0).CreateReader());
							return doc.DocumentElement;
						}
						else
							throw new MITEBEX_InvalidOperationException(99992002L, "Unable to load backup item with code " + backupKey);
					}
				}
				finally
				{
					command.Dispose();
				}
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
		}

		/// <summary>
		/// Requires exactly one deleted row, which is stricter than ExecuteDeleteData's
		/// at-least-one rule; zero or several rows throw 2004.
		/// </summary>
		public override void DeleteBackupData(MITEBEX_IBackupCode backupKey)
		{
			IDbConnection connection = GetNewConnection();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, DeleteBackupDataCommand);
				MITEBEX_UtilsDB.AddParameter(command, "@PK", DbType.String, ParameterDirection.Input, backupKey.Value);
				connection.Open();
				int deleted = command.ExecuteNonQuery();
				if (deleted != 1)
					throw new MITEBEX_InvalidOperationException(2004L, "Wrong number of deleted backup records for code " + backupKey + ". Expected=1. Actual=" + deleted);
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
		}

		/// <summary>
		/// Runs GetAllCodesCommand without parameters and wraps each row's first column in a string
		/// code, in the order the reader returns them.
		/// </summary>
		protected override MITEBEX_ICode[] ExecuteGetAllKeys()
		{
			IDbConnection connection = GetNewConnection();
			List<MITEBEX_ICode> keys = new List<MITEBEX_ICode>();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, GetAllCodesCommand);
				connection.Open();
				IDataReader reader = command.ExecuteReader();
				while (reader.Read())
				{
					keys.Add(new MITEBEX_StringCode(reader.GetString(0)));
				}
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
			return keys.ToArray();
		}

		public override MITEBEX_ICode[] GetAllResourcesCodes(MITEBEX_ICode itemCode)
		{
			IDbConnection connection = GetNewConnection();
			List<MITEBEX_ICode> keys = new List<MITEBEX_ICode>();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, GetAllResourcesCodesCommand);
				MITEBEX_UtilsDB.AddParameter(command, "@PK", DbType.String, ParameterDirection.Input, itemCode.Value);
				connection.Open();
				IDataReader reader = command.ExecuteReader();
				while (reader.Read())
				{
					keys.Add(new MITEBEX_StringCode(reader.GetString(0)));
				}
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
			return keys.ToArray();
		}

		/// <summary>
		/// Returns null for every input, whatever generateNewResourceCodeIfNotFound is set to.
		/// </summary>
		public override MITEBEX_ICode FindResourceByCode(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode, bool generateNewResourceCodeIfNotFound)
		{
			return null;
		}

		/// <summary>
		/// Writes nothing and returns null, not an empty array.
		/// </summary>
		public override MITEBEX_ICode[] SaveResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode, MemoryStream resourceContent)
		{
			return null;
		}

		/// <summary>
		/// Does nothing; no database command runs.
		/// </summary>
		public override void DeleteResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode)
		{}
		#endregion Metodi di istanza di MITEBEX_DAL

		#region Metodi di istanza di MITEBEX_XmlSerializable
		/// <summary>
		/// Assegna alle proprietà della classe i valori letti dal XmlNode dato.
		/// </summary>
		public override void FromXmlNode(XmlNode nodo)
		{
			// The base reads its own settings first; each absent tag here becomes an empty string,
			// and an empty ConnectionString makes GetNewConnection fall back to the proxy service.
			base.FromXmlNode(nodo);
			ConnectionString = SerializationProcessor.FromParentXmlNode_String(nodo, _connectionStringTagName, string.Empty);
			SaveAllowOverwriteCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _saveCommandAllowOverwriteTagName, string.Empty);
			SaveAllowOverwriteWithBackupCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _saveCommandAllowOverwriteWithBackupTagName, string.Empty);
			SaveDontAllowOverwriteCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _saveCommandDontAllowOverwriteTagName, string.Empty);
			LoadCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _loadCommandTagName, string.Empty);
			DeleteCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _deleteCommandTagName, string.Empty);
			GetAllCodesCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _getAllCodesCommandTagName, string.Empty);
			GetAllResourcesCodesCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _getAllResourcesCodesCommandTagName, string.Empty);
			GetAllBackupCodesCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _getAllBackupCodesCommandTagName, string.Empty);
			LoadBackupDataCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _loadBackupDataCommandTagName, string.Empty);
			DeleteBackupDataCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _deleteBackupDataCommandTagName, string.Empty);
			CheckDataExistenceCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _checkDataExistenceCommandTagName, string.Empty);
			CheckBackupDataExistenceCommand = SerializationProcessor.FromParentXmlNode_String(nodo, _checkBackupDataExistenceCommandTagName, string.Empty);
		}
		/// <summary>
		/// Aggiunge le informazioni dell'oggetto come nodi sulla proprietà "ChildNode" del "parentNode" XML passato.
		/// </summary>
		public override void SerializeInfoIntoXmlNode(XmlNode parentNode)
		{
			// Writes the same tags, in the same order, that FromXmlNode reads, so serialized
			// output can be loaded again with FromXmlNode.
			base.SerializeInfoIntoXmlNode(parentNode);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, ConnectionString, _connectionStringTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, SaveAllowOverwriteCommand, _saveCommandAllowOverwriteTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, SaveAllowOverwriteWithBackupCommand, _saveCommandAllowOverwriteWithBackupTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, SaveDontAllowOverwriteCommand, _saveCommandDontAllowOverwriteTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, LoadCommand, _loadCommandTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, DeleteCommand, _deleteCommandTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, GetAllCodesCommand, _getAllCodesCommandTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, GetAllResourcesCodesCommand, _getAllResourcesCodesCommandTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, GetAllBackupCodesCommand, _getAllBackupCodesCommandTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, LoadBackupDataCommand, _loadBackupDataCommandTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, DeleteBackupDataCommand, _deleteBackupDataCommandTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, CheckDataExistenceCommand, _checkDataExistenceCommandTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, CheckBackupDataExistenceCommand, _checkBackupDataExistenceCommandTagName, MITEBEX_TypeSerializationMode.DontSerialize);
		}
		/// <summary>
		/// Aggiunge le informazioni sulla classe e l'oggetto come nodi sul "parentNode" passato.
		/// </summary>
		public override void SerializeIntoXmlNode(System.Xml.XmlNode parentNode)
		{
			// Base class information goes first, then this class's tags, all under the same parent
			// node.
			base.SerializeIntoXmlNode(parentNode);
			SerializeInfoIntoXmlNode(parentNode);
		}
		#endregion Metodi di istanza di MITEBEX_XmlSerializable

		/// <summary>
		/// Supplies no authorization manager for this data source.
		/// </summary>
		protected override MITEBEX_IAuthorizationManager GetAuthorizationManager()
		{
			return null;
		}

		/// <summary>
		/// Uses fullSearchHandlerKey as the command text and binds the dictionary as parameters;
		/// each row must hold a code in column 0 and XML in column 1. For example, rows ("A",
		/// &lt;x/&gt;), ("", &lt;y/&gt;) and ("B", NULL) give one pair, for code "A".
		/// </summary>
		protected override KeyValuePair<MITEBEX_ICode, XmlNode>[] ExecuteFindBySearchHandler(string searchHandlerKey, string fullSearchHandlerKey, IDictionary<string, object> parameters, MITEBEX_IIdentityProfile identity)
		{
			IDbConnection connection = GetNewConnection();
			List<KeyValuePair<MITEBEX_ICode, XmlNode>> data = new List<KeyValuePair<MITEBEX_ICode, XmlNode>>();
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, fullSearchHandlerKey);
				try
				{
					MITEBEX_UtilsDB.AddParameters(command, parameters);
					connection.Open();
					using (SqlDataReader reader = (SqlDataReader)command.ExecuteReader())
					{
						while (reader.Read())
						{
							// A fresh document per row keeps each returned element independent of
							// the other results.
							XmlDocument doc = new XmlDocument();
							string code = reader.GetString(0);
							SqlXml sqlXml = reader.GetSqlXml(1);
							// Rows with no readable code or a null XML value are skipped without
							// an error, so the result can be shorter than the row count.
							if (MITEBEX_Utils.HasReadableContent(code) && sqlXml != null && !sqlXml.IsNull && !object.Equals(sqlXml, DBNull.Value))
							{
								XmlReader xr = sqlXml.CreateReader();
								doc.Load(xr);
								KeyValuePair<MITEBEX_ICode, XmlNode> data_ =
									new KeyValuePair<MITEBEX_ICode, XmlNode>(
										new MITEBEX_StringCode(code), doc.DocumentElement);
								data.Add(data_);
							}
						}
						return data.ToArray();
					}
				}
				finally
				{
					command.Dispose();
				}
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
		}

		/// <summary>
		/// Uses fullCountHandlerKey as the command text; the scalar it returns must be an int, or
		/// the cast throws.
		/// </summary>
		protected override int ExecuteCountBySearchHandler(string countHandlerKey, string fullCountHandlerKey, IDictionary<string, object> parameters, MITEBEX_IIdentityProfile identity)
		{
			IDbConnection connection = GetNewConnection();
			int result = 0;
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, fullCountHandlerKey);
				try
				{
					MITEBEX_UtilsDB.AddParameters(command, parameters);
					connection.Open();
					result = (int)command.ExecuteScalar();
				}
				finally
				{
					command.Dispose();
				}
			}
			finally
			{
				if (connection.State != ConnectionState.Closed)
					connection.Close();
			}
			return result;
		}

		/// <summary>
		/// Runs arbitrary command text: scriptType must name a CommandType member such as "Text" or
		/// "StoredProcedure", and scriptMode chooses among the three Execute calls. An unknown
		/// scriptType makes Enum.Parse throw, and an unknown scriptMode throws 5902345562.
		/// </summary>
		public override object ExecuteScript(string script, string scriptType, string scriptMode, IDictionary<string, object> parameters, MITEBEX_IIdentityProfile identity)
		{
			IDbConnection connection = GetNewConnection();
			bool readerOwnsConnection = false;
			try
			{
				IDbCommand command = MITEBEX_UtilsDB.CreateCommand(connection, script);
				try
				{
					connection.Open();
					command.CommandType = (CommandType)Enum.Parse(typeof(CommandType), scriptType);
					// Parameters are bound only when the dictionary is non-null and non-empty.
					if (parameters != null && parameters.Count > 0)
						MITEBEX_UtilsDB.AddParameters(command, parameters);
					switch (scriptMode)
					{
						case "ExecuteNonQuery":
							return command.ExecuteNonQuery();
						case "ExecuteReader":
							// With CloseConnection, closing the returned reader also closes the
							// connection, so the caller must close or dispose the reader to
							// release it.
							IDataReader scriptReader = command.ExecuteReader(CommandBehavior.CloseConnection);
							// Set only after the reader exists, so if ExecuteReader throws, the
							// outer finally still closes the connection.
							readerOwnsConnection = true;
							return scriptReader;
						case "ExecuteScalar":
							return command.ExecuteScalar();
						default:
							throw new MITEBEX_ArgumentException(5902345562L, "Unsupported script mode: " + scriptMode, "scriptMode");
					}
				}
				finally
				{
					command.Dispose();
				}
			}
			finally
			{
				// The connection stays open only when an open reader now owns it; in every other
				// path, including exceptions, it is closed here.
				if (!readerOwnsConnection && connection.State != ConnectionState.Closed)
					connection.Close();
			}
		}
	} 
}
