using System;
using System.Diagnostics;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Threading;
using System.Text;

using System.Globalization;
using System.Runtime.InteropServices;
using log4net;
using Due.Sys;
using Due.Utils;

namespace Due.Data
{
    /// <summary>
    /// Metodi/risorse utili per la gestione di database
    /// </summary>
    [ComVisible(true)]
    public static class Due_DbUtils
    {
        #region Constants

        /// <summary>
        /// Prefisso della database VelroVel
        /// </summary>
        public const string VELROVEL_DB_PREFIX = "DD_";

        /// <summary>
        /// Default login for SQL Server System Admin (sys)
        /// </summary>
        public const string DEFAULT_DB_SYS_UID = "dbsysadmin";

        /// <summary>
        /// Default login per le istanze SQL SERVER (sa)
        /// </summary>
        public const string DEFAULT_DB_UID = "sa";

        /// <summary>
        /// Default pwd per le istanze SQL SERVER
        /// </summary>
        public const string DEFAULT_DB_PWD = "<DB_PASSWORD>";

        /// <summary>
        /// Default registry key
        /// </summary>
        public const string DEFAULT_REGISTRY_KEY = "<REGISTRY_KEY>";

        /// <summary>
        /// Default command timeout in seconds, to force SqlCommands to last longer than the default 30 secs timeout
        /// </summary>
        public const int DEFAULT_COMMAND_TIMEOUT = 60 * 60; // one hour

        /// <summary>
        /// Default connection timeout in seconds, used when checking connections
        /// </summary>
        public const int DEFAULT_CONNECTION_TIMEOUT_FOR_CHECK = 3;

        /// <summary>
        /// Default parameter prefix for parameters in SQL stored procedures
        /// </summary>
        public const string SQL_PARAMETER_PREFIX = "@";

        #endregion

        #region ConnectionStringPatterns

        /// <summary>
        /// Pattern di connessione a SQL SERVER, stringa di connessione di ADO.Net:
        /// {0}=server
        /// {1}=dbName
        /// {2}=uid ("sa")
        /// {3}=pwd
        /// </summary>
        public static string SqlConnectionStringPatternADONET
        {
            // Values are inserted as they are, so a server, login or password containing ';' or
            // '=' changes how the resulting string is parsed.
            get { return "Data Source={0};Initial Catalog={1};User Id={2};Password={3}"; }
        }

        /// <summary>
        /// Pattern di connessione a SQL SERVER senza DB, stringa di connessione di ADO.Net:
        /// {0}=server
        /// {1}=uid ("sa")
        /// {2}=pwd
        /// </summary>
        public static string SqlConnectionNoInitialCatalogStringPatternADONET
        {
            // Without Initial Catalog the session starts in the login's default database. This is
            // the form used to reach a server before the target database is known to exist.
            get { return "Data Source={0};User Id={1};Password={2}"; }
        }

        /// <summary>
        /// Pattern di connessione a SQL SERVER tramite provider OLE DB (ADO):
        /// {0}=server
        /// {1}=dbName
        /// {2}=uid
        /// {3}=pwd
        /// </summary>
        public static string SqlConnectionStringPatternADO
        {
            // This is an OLE DB string for ADO consumers. It cannot be handed to SqlConnection,
            // which rejects the Provider keyword.
            get { return "Provider=SQLOLEDB;Data Source={0};Initial Catalog={1};User Id={2};Password={3};Persist Security Info=True"; }
        }

        /// <summary>
        /// Compose la stringa di connessione a SQL SERVER, senza db name, stringa di connessione di ADO.Net
        /// </summary>
        /// <param name="server"></param>
        /// <param name="uid"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public static string GetNewSqlConnectionString(string server, string uid, string pwd)
        {
            return String.Format(SqlConnectionNoInitialCatalogStringPatternADONET, server, uid, pwd);
        }

        /// <summary>
        /// Compose la stringa di connessione a SQL SERVER, stringa di connessione di ADO.Net
        /// </summary>
        /// <param name="server"></param>
        /// <param name="dbName"></param>
        /// <param name="uid"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public static string GetNewSqlConnectionString(string server, string dbName, string uid, string pwd)
        {
            return String.Format(SqlConnectionStringPatternADONET, server, dbName, uid, pwd);
        }

        /// <summary>
        /// Compose la stringa di connessione a SQL SERVER, stringa di connessione di ADO.Net
        /// </summary>
        /// <param name="server"></param>
        /// <param name="dbName"></param>
        /// <param name="uid"></param>
        /// <param name="pwd"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static string GetNewSqlConnectionString(string server, string dbName, string uid, string pwd, int? timeout)
        {
            string tmp = String.Format(SqlConnectionStringPatternADONET, server, dbName, uid, pwd);
            // The clause is appended only when a timeout is given, so a null timeout keeps the
            // provider default. For example, 3 gives "...;Password=x;Connection Timeout=3".
            if (timeout.HasValue)
                tmp += ";Connection Timeout=" + timeout;
            return tmp;
        }

        /// <summary>
        /// Restituisce un nuovo SqlConnection
        /// </summary>
        /// <param name="server"></param>
        /// <param name="uid"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public static SqlConnection GetNewSqlConnection(string server, string uid, string pwd)
        {
            // The returned connection is closed. The caller owns it and must open and dispose it.
            return GetNewConnection(
                    GetNewSqlConnectionString(server, uid, pwd),
                    Due_DbConnectionTypeAliases.SqlServer) as SqlConnection;
        }

        /// <summary>
        /// Restituisce un nuovo SqlConnection
        /// </summary>
        /// <param name="server"></param>
        /// <param name="dbName"></param>
        /// <param name="uid"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public static SqlConnection GetNewSqlConnection(string server, string dbName, string uid, string pwd)
        {
            return GetNewConnection(
                    GetNewSqlConnectionString(server, dbName, uid, pwd),
                    Due_DbConnectionTypeAliases.SqlServer) as SqlConnection;
        }

        /// <summary>
        /// Restituisce un nuovo SqlConnection
        /// </summary>
        /// <param name="server"></param>
        /// <param name="dbName"></param>
        /// <param name="uid"></param>
        /// <param name="pwd"></param>
        /// <param name="timeoutSeconds"></param>
        /// <returns></returns>
        public static SqlConnection GetNewSqlConnection(string server, string dbName, string uid, string pwd, int timeoutSeconds)
        {
            return GetNewConnection(
                    GetNewSqlConnectionString(server, dbName, uid, pwd, timeoutSeconds),
                    Due_DbConnectionTypeAliases.SqlServer) as SqlConnection;
        }

        /// <summary>
        /// Restituisce il nome della database VelroVel (aggiunge un prefisso)
        /// </summary>
        /// <param name="srcDbName"></param>
        /// <returns></returns>
        public static string GetVelroVelDbName(string srcDbName)
        {
            string retVal = Due_StringUtils.ToString(srcDbName, string.Empty);
            // The prefix test ignores case, so "dd_Sales" is kept as is and "Sales" becomes
            // "DD_Sales". A null name becomes just "DD_".
            if (!retVal.StartsWith(VELROVEL_DB_PREFIX, StringComparison.InvariantCultureIgnoreCase))
                retVal = VELROVEL_DB_PREFIX + retVal;
            return retVal;
        }

        /// <summary>
        /// Clona la connessione
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static SqlConnection GetNewSqlConnection(IDbConnection conn)
        {
            // per default non può creare una connessione vuota
            if (conn == null)
                return null;
            // This builds a separate SqlConnection from the same string. The caller owns the new
            // object and can dispose it without affecting the source.
            if (conn is SqlConnection)
                return new SqlConnection(conn.ConnectionString);
            // An OleDb connection string cannot be reused for SqlClient, so conversion is refused
            // instead of being attempted.
            if (conn is OleDbConnection)
                throw new InvalidOperationException(string.Concat(
                        "Cannot convert a connection of type ",
                        typeof(OleDbConnection),
                        " into a connection of type ",
                        typeof(SqlConnection)));
            throw new InvalidOperationException(string.Concat(
                    "Cannot handle connection type ",
                    conn.GetType(),
                    " to ",
                    typeof(SqlConnection)));

        }

        #endregion

        #region SqlConnection parsing, SqlConnectionProvider

        /// <summary>
        /// Estra le informazioni dalla connection string di tipo SqlConnection
        /// </summary>
        /// <param name="sqlConnectionString"></param>
        /// <param name="server">Restituisce il server</param>
        /// <param name="dbName">Restituisce il dbName</param>
        /// <param name="username">Restituisce l'username</param>
        /// <param name="password">Restituisce la password</param>
        /// <returns>Restituisce true se less è andata a buon fine</returns>
        public static bool TryParseSqlConnectionString(string sqlConnectionString,
            out string server, out string dbName, out string username, out string password)
        {
            server = null;
            dbName = null;
            username = null;
            password = null;
            // A null or empty string returns false and leaves all four outputs null. Callers must
            // test the result before using them.
            if (!sqlConnectionString.HasContent())
                return false;
            // The builder throws on a malformed connection string, so this method returns false
            // only for empty input.
            SqlConnectionStringBuilder sqlConnBuilder = new SqlConnectionStringBuilder(sqlConnectionString);
            // The builder resolves synonyms, so "Server" also reads a value given as "Data
            // Source". Keys that are missing come back as empty strings, not null.
            server = Due_StringUtils.ToString(sqlConnBuilder["Server"], string.Empty);
            dbName = Due_StringUtils.ToString(sqlConnBuilder["Initial Catalog"], string.Empty);
            username = Due_StringUtils.ToString(sqlConnBuilder["User ID"], string.Empty);
            password = Due_StringUtils.ToString(sqlConnBuilder["Password"], string.Empty);
            return true;
        }

        /// <summary>
        /// Estrae le informazioni dalla connection string di tipo OleDbConnection
        /// </summary>
        /// <param name="oleDbConnectionString"></param>
        /// <param name="provider"></param>
        /// <param name="dataSource"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static bool TryParseOleDbConnectionString(string oleDbConnectionString,
            out string provider, out string dataSource, out string username, out string password)
        {
            provider = null;
            dataSource = null;
            username = null;
            password = null;
            // The empty-input rule matches the SqlClient parser: false, with every output null.
            if (!oleDbConnectionString.HasContent())
                return false;
            OleDbConnectionStringBuilder sqlConnBuilder = new OleDbConnectionStringBuilder(oleDbConnectionString);
            provider = Due_StringUtils.ToString(sqlConnBuilder["Provider"], string.Empty);
            dataSource = Due_StringUtils.ToString(sqlConnBuilder["Data Source"], string.Empty);
            username = Due_StringUtils.ToString(sqlConnBuilder["User ID"], string.Empty);
            password = Due_StringUtils.ToString(sqlConnBuilder["Password"], string.Empty);
            return true;
        }

        #endregion

        #region ConnectionStringPatterns OleDB - Access

        /// <summary>
        /// Pattern di connessione a Microsoft Access (ADO.Net)
        /// </summary>
        public static string AccessConnectionStringPatternADO
        {
            // This pattern extends the anonymous pattern with {1}=user and {2}=password, while {0}
            // stays the file path.
            get { return AccessConnectionStringPatternADOAnonymous + ";User Id={1};Password={2}"; }
        }

        /// <summary>
        /// Pattern di connessione a Microsoft Access per accesso anonimo (ADO.Net): {0}=Anonymous
        /// </summary>
        public static string AccessConnectionStringPatternADOAnonymous
        {
            get { return "Provider=" + AccessDefaultProvider + ";Data Source={0}"; }
        }

        /// <summary>
        /// Pattern di connessione a Microsoft Access (ADO.Net), {0}=Anonymous
        /// </summary>
        public static string AccessConnectionStringPatternADONET
        {
            get { return "Provider=" + AccessDefaultProvider + ";Data Source={0};User Id={1};Password={2}"; }
        }

        /// <summary>
        /// Provider di connessione a Microsoft Access
        /// </summary>
        public static string AccessDefaultProvider
        {
            get { return "Microsoft.Jet.OLEDB.4.0"; }
        }

        /// <summary>
        /// Pattern di connessione a Microsoft Access con path di database specificato {0}="Microsoft.Jet.OLEDB.4.0", {1}=nomeFile.mdb, {2}=user {3}=password
        /// </summary>
        public static string AccessFullConnectionStringPatternADONET
        {
            get { return "Provider={0};Data Source={1};User Id={2};Password={3}"; }
        }

        /// <summary>
        /// Restituisce la connessione se è di tipo OleDbConnection
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static OleDbConnection GetNewOleDbConnection(IDbConnection conn)
        {
            // per default non può creare una connessione vuota
            if (conn == null)
                return null;
            // Unlike the SqlClient variant, this returns the same instance rather than a copy, so
            // disposing the result also disposes the argument.
            if (conn is OleDbConnection)
                return conn as OleDbConnection;
            if (conn is SqlConnection)
                throw new InvalidOperationException(string.Concat(
                        "Cannot convert a connection of type ",
                        typeof(SqlConnection),
                        " into a connection of type ",
                        typeof(OleDbConnection)));
            throw new InvalidOperationException(string.Concat(
                    "Cannot handle connection type conversion from ",
                    conn.GetType(),
                    " to ",
                    typeof(OleDbConnection)));
        }

        /// <summary>
        /// Compose la stringa di connessione a MS ACCESS con authentication
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="dataSource"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string GetOleDbConnectionString(string provider, string dataSource, string username, string password)
        {
            return String.Format(AccessFullConnectionStringPatternADONET, provider, dataSource, username, password);
        }

        /// <summary>
        /// Restituisce un connection provider di tipo SqlConnection o OleDbConnection dalla stringa di connessione e
        /// dal tipo di connessione, null se il tipo non è supportato.
        /// Tutte le connessioni aperte dal provider verranno chiuse in fase di dispose
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="connTypeStr"></param>
        /// <returns>null se il tipo non è supportato</returns>
        public static Due_IDbConnectionProvider GetNewConnectionProvider(string connectionString, string connTypeStr)
        {
            // The connection is created only to learn its concrete type. An unknown type name
            // throws inside GetNewConnection instead of reaching the null return.
            IDbConnection conn = GetNewConnection(connectionString, connTypeStr);
            // Exact type equality is used, so a subclass of SqlConnection or OleDbConnection falls
            // through to null.
            if (conn.GetType() == typeof(SqlConnection))
                return new Due_SqlConnectionProvider(connectionString);
            if (conn.GetType() == typeof(OleDbConnection))
                return new Due_OleDbConnectionProvider(connectionString);
            return null;
        }

        #endregion

        #region Connection, ConnectionString

        /// <summary>
        /// Restitusce la full database conneciton string (server\dbName) oppure null se la connessione è nulla
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static string GetFullDbName(IDbConnection conn)
        {
            if (conn == null)
                return null;
            string server = string.Empty;
            // For SqlConnection, DataSource can already hold an instance, e.g. "SRV\SQLEXPRESS"
            // gives "SRV\SQLEXPRESS\Sales". For OleDb both parts can be the same file path.
            if (conn is System.Data.Common.DbConnection)
                server += ((System.Data.Common.DbConnection)conn).DataSource + @"\";
            return server + GetDbName(conn);
        }

        /// <summary>
        /// Restitusce la database name in base del tipo di connessione, null se la connexion è nulla
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static string GetDbName(IDbConnection conn)
        {
            if (conn == null)
                return null;
            if (conn is SqlConnection)
            {
                string server, dbName, uid, pwd;
                // The parse result is ignored: an empty connection string yields null and a
                // missing catalog yields an empty string.
                TryParseSqlConnectionString(conn.ConnectionString, out server, out dbName, out uid, out pwd);
                return dbName;
            }
            if (conn is OleDbConnection)
            {
                string provider, dataSource, uid, pwd;
                TryParseOleDbConnectionString(conn.ConnectionString, out provider, out dataSource, out uid, out pwd);
                // For Access the data source is the file path, so the file path stands for the
                // database name.
                return dataSource;
            }
            // Other providers are asked directly, which may reflect a database changed after
            // opening.
            return conn.Database;
        }

        /// <summary>
        /// Restituisce il risultato del comando come testo
        /// </summary>
        /// <param name="command"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static string CommandToString(string command, SqlConnection conn)
        {
            StringBuilder sb = new StringBuilder();

            // Eseguo la query richiesta, getting a SqlDataReader back che memoryzza il risultato della query
            using (SqlCommand cmd = new SqlCommand(command, conn))
            {
                // A closed connection is opened here and left open on return, so the caller still
                // owns closing it.
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                using (SqlDataReader dataReader = cmd.ExecuteReader())
                {
                    // Itero attraverso tutti i record della query,
                    // scrivendo ogni record su una riga.
                    while (dataReader.Read())
                    {
                        for (int z = 0; z < dataReader.FieldCount; z++)
                        {
                            string nColumn = dataReader.GetName(z);
                            sb.Append(nColumn);
                            sb.Append("=");
                            // Line breaks inside values are removed so each record stays on one
                            // output line, e.g. "Id=1; Name=abc; ".
                            sb.Append(Due_StringUtils.ToString(dataReader, nColumn, string.Empty).Replace(Due_StringUtils.ReturnNewLine, string.Empty));
                            sb.Append("; ");
                        }
                        sb.Append(Due_StringUtils.ReturnNewLine);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Restituisce una descrizione della connessione
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static string DescribeConnection(IDbConnection conn)
        {
            if (conn == null)
                return "Connection is null";
            StringBuilder sb = new StringBuilder();
            // Each property is read in its own guard because some of them throw depending on state
            // (ServerVersion on a closed connection). One failing read then drops only that line.
            try { sb.Append(string.Format("Type = {0}\r\n", conn.GetType().AssemblyQualifiedName)); }
            catch { }
            try { sb.Append(string.Format("ConnectionTimeout = {0}\r\n", conn.ConnectionTimeout)); }
            catch { }
            try { sb.Append(string.Format("Database = {0}\r\n", conn.Database)); }
            catch { }
            try { sb.Append(string.Format("State = {0}\r\n", conn.State)); }
            catch { }
            if (conn is SqlConnection)
            {
                SqlConnection casted = conn as SqlConnection;
                try { sb.Append(string.Format("DataSource = {0}\r\n", casted.DataSource)); }
                catch { }
                try { sb.Append(string.Format("PacketSize = {0}\r\n", casted.PacketSize)); }
                catch { }
                try { sb.Append(string.Format("ServerVersion = {0}\r\n", casted.ServerVersion)); }
                catch { }
                try { sb.Append(string.Format("Site = {0}\r\n", casted.Site)); }
                catch { }
                try { sb.Append(string.Format("StatisticsEnabled = {0}\r\n", casted.StatisticsEnabled)); }
                catch { }
                try { sb.Append(string.Format("WorkstationId = {0}\r\n", casted.WorkstationId)); }
                catch { }
                try { sb.Append(string.Format("FireInfoMessageEventOnUserErrors = {0}\r\n", casted.FireInfoMessageEventOnUserErrors)); }
                catch { }
                try { sb.Append(string.Format("Container = {0}\r\n", casted.Container)); }
                catch { }
                return sb.ToString();
            }
            if (conn is OleDbConnection)
            {
                OleDbConnection casted = conn as OleDbConnection;
                try { sb.Append(string.Format("DataSource = {0}\r\n", casted.DataSource)); }
                catch { }
                try { sb.Append(string.Format("Provider = {0}\r\n", casted.Provider)); }
                catch { }
                try { sb.Append(string.Format("ServerVersion = {0}\r\n", casted.ServerVersion)); }
                catch { }
                try { sb.Append(string.Format("Site = {0}\r\n", casted.Site)); }
                catch { }
                try { sb.Append(string.Format("Container = {0}\r\n", casted.Container)); }
                catch { }
                return sb.ToString();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appende al DescriptorsList le informazioni necessarie circa la connessione
        /// </summary>
        /// <param name="list"></param>
        /// <param name="manager"></param>
        /// <param name="diagnosticKey"></param>
        /// <param name="conn"></param>
        public static void AppendConnectionDiagnostics(
            Due_DiagnosysDescriptorsList list,
            Due_BaseManager manager,
            string diagnosticKey,
            IDbConnection conn)
        {
            // The description is taken before the check, so it shows the state the connection was
            // in when it was received.
            string conInfo = Due_DbUtils.DescribeConnection(conn);
            try
            {
                // Any failure is recorded as a Failed descriptor instead of being thrown, so one
                // bad connection does not stop the remaining diagnostics.
                Due_DbUtils.CheckConnection(conn);
                list.Add(new Due_DiagnosysDescriptor(
                    manager,
                    diagnosticKey,
                    conInfo,
                    Due_DiagnosysResult.Succeeded));
            }
            catch (Exception ex)
            {
                list.Add(new Due_DiagnosysDescriptor(
                    manager,
                    diagnosticKey,
                    conInfo + Due_StringUtils.ReturnNewLine + ex.ToString(),
                    Due_DiagnosysResult.Failed));
            }
        }

        #endregion

        #region Sql Query Editor

        /// <summary>
        /// Restituisce un filtro che opera una condizione di tipo LIKE 
        /// aggiungendo per ogni campo i caratteri '%' prima e dopo e unendo le singole
        /// condizioni con l'operatore OR
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="fieldFunction"></param>
        /// <param name="paramName"></param>
        /// <param name="paramFunction"></param>
        /// <param name="op"></param>
        /// <returns></returns>
        public static string GetLikeFilter(
            string[] fields,
            string fieldFunction,
            string paramName,
            string paramFunction,
            string op)
        {
            // An empty field array yields an empty string, which is not a valid condition on its
            // own.
            string filter = "";
            for (int i = 0; i < fields.Length; i++)
            {
                string field = fields[i];
                if (!string.IsNullOrEmpty(fieldFunction))
                    filter = filter + fieldFunction + "(" + field + ")";
                else
                    filter += field;
                // Fields ["a","b"] with functions "lower" and parameter "@p" give "lower(a) like
                // '%'+lower(@p)+'%' OR lower(b) like '%'+lower(@p)+'%'". Field names are inserted
                // raw, and the concatenation with '+' is T-SQL syntax.
                filter += " like '%'+";
                if (!string.IsNullOrEmpty(paramFunction))
                    filter = filter + paramFunction + "(" + paramName + ")";
                else
                    filter += paramName;
                filter += "+'%'";
                if (i < fields.Length - 1)
                    filter += " OR ";
            }
            return filter;
        }

        public static string GetFuzzyLikeFilter(string[] fields, string paramName)
        {
            // Applying lower() to both sides makes the match ignore case even under a
            // case-sensitive collation.
            return GetLikeFilter(fields, "lower", paramName, "lower", "OR");
        }

        #endregion

        #region Nuova connessione

        /// <summary>
        /// Nuova connnessione basata su type alias
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="connectionType"></param>
        /// <returns></returns>
        public static IDbConnection GetNewConnection(string connectionString, Due_DbConnectionTypeAliases connectionType)
        {
            if (!connectionString.HasContent())
                throw new ArgumentException("Cannot use a null or empty connection string of type " + connectionType, "connectionString");
            // Every enum member must carry a Due_ConnectionTypeAttribute, because the chain is
            // dereferenced without a null check.
            Type type = connectionType.GetEnumField().GetAttribute<Due_ConnectionTypeAttribute>().ConnectionType;
            return GetNewConnection(connectionString, type);
        }

        /// <summary>
        /// Nuova connessione basata su typeFullnamename
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="connectionType"></param>
        /// <returns></returns>
        public static IDbConnection GetNewConnection(string connectionString, string connectionType)
        {
            if (!connectionString.HasContent())
                throw new ArgumentException("Cannot use a null or empty connection string of type " + connectionType, "connectionString");
            if (!connectionType.HasContent())
                throw new ArgumentException("Cannot use a null or empty connection type fullname", "connectionType");
            // Passing false makes an unresolvable name return null, so the clearer
            // ArgumentException below is thrown. Types outside the calling assembly and mscorlib
            // need an assembly-qualified name.
            Type type = Type.GetType(connectionType, false);
            if (type == null)
                throw new ArgumentException("Cannot resolve the connection type '" + connectionType + "'", "connectionType");
            return GetNewConnection(connectionString, type);
        }

        /// <summary>
        /// Nuova connessione con un typeFullnamename tipizzato
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="connType"></param>
        /// <returns></returns>
        public static IDbConnection GetNewConnection(string connectionString, Type connType)
        {
            if (!connectionString.HasContent())
                throw new ArgumentException("Cannot use a null or empty connection string", "connectionString");
            // The type must have a public parameterless constructor and implement IDbConnection,
            // otherwise creation or the cast throws. The connection is returned closed.
            IDbConnection connection = (IDbConnection)Activator.CreateInstance(connType);
            connection.ConnectionString = connectionString;
            return connection;
        }

        #endregion

        #region Connection Check

        /// <summary>
        /// Check della connessione senza lanciare eccezioni, intercetta tutti gli errori, 
        /// restituisce true se la connessione è andata a buon fine, false altrimenti
        /// </summary>
        /// <param name="server"></param>
        /// <param name="uid"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public static bool CheckConnectionSafe(string server, string uid, string pwd)
        {
            try
            {
                // This checks login against the server only, with no catalog. Any exception,
                // including a bad argument, becomes false.
                return CheckConnectionSafe(GetNewSqlConnection(server, uid, pwd));
            }
            catch (Exception exception)
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("CheckConnectionSafe:" + exception, exception);
                return false;
            }
        }

        /// <summary>
        /// Verifica l'esistenza di una database specifica senza lanciare eccezioni. Restituisce false se la database non esiste
        /// o in caso di errore
        /// </summary>
        /// <param name="server"></param>
        /// <param name="uid"></param>
        /// <param name="pwd"></param>
        /// <param name="database"></param>
        /// <returns></returns>
        public static bool CheckConnectionToDatabaseSafe(string server, string uid, string pwd, string database)
        {
            try
            {
                using (SqlConnection connection = GetNewSqlConnection(server, uid, pwd))
                using (SqlCommand selectCommand = new SqlCommand(
                    "SELECT DB_ID(@database)",
                    connection))
                {
                    // The name is passed as a parameter, not concatenated. DB_ID returns NULL when
                    // no database has that name, and that case is mapped to false.
                    selectCommand.Parameters.Add(new SqlParameter("@database", database));
                    // The using block closes the connection on every path, including the early
                    // returns.
                    connection.Open();
                    object dbIdObj = selectCommand.ExecuteScalar();
                    if ((dbIdObj == null) || (dbIdObj == System.DBNull.Value))
                        return false;
                    else
                        return true;
                }
            }
            catch (Exception exception)
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("CheckConnectionToDatabaseSafe: " + exception, exception);
                // Errors are logged only at debug level, so a false result alone does not tell a
                // missing database from a failed login.
                return false;
            }
        }

        /// <summary>
        /// Check della connessione senza lanciare eccezioni, ingloba tutti gli errori, 
        /// restituisce true se la connessione è andata a buon fine, false altrimenti
        /// </summary>
        /// <param name="conn"></param>
        public static bool CheckConnectionSafe(IDbConnection conn)
        {
            // A null connection returns false rather than the ArgumentNullException that
            // CheckConnection would throw.
            if (conn == null)
                return false;
            try
            {
                CheckConnection(conn);
                return true;
            }
            catch (Exception exception)
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("CheckConnectionSafe:" + exception, exception);
                return false;
            }
        }

        /// <summary>
        /// Check della connessione a SQL SERVER. Se la connessione è null, viene lanciato un
        /// ArgumentNullException. Se la connessione fallisce o ci sono altri problemi, viene lanciata 
        /// un'eccezione
        /// </summary>
        /// <param name="srcConn"></param>
        public static void CheckConnection(IDbConnection srcConn)
        {
            if (srcConn == null)
                throw new ArgumentNullException("srcConn", "Cannot check a null connection");
            // creo una new instance in scope di tipo SqlConnection (questa funzione non supporta ancora Oledb)
            using (SqlConnection connection = GetNewSqlConnection(srcConn))
            {
                string db, uid, pwd, server;
                // parsing della connectionString
                if (!TryParseSqlConnectionString(connection.ConnectionString, out server, out db, out uid, out pwd))
                    throw new InvalidOperationException("CheckConnection: cannot parse connection string");
                // provo una connessione al server con i dati della stringa di connessione ma con un timeout corto
                SqlConnectionStringBuilder checkBuilder = new SqlConnectionStringBuilder(connection.ConnectionString);
                checkBuilder.ConnectTimeout = DEFAULT_CONNECTION_TIMEOUT_FOR_CHECK;
                using (SqlConnection serverConnection = new SqlConnection(checkBuilder.ConnectionString))
                {
                    // Open throws when the server cannot be reached, so failures normally surface
                    // as that exception rather than through isOpen.
                    if (serverConnection.State != ConnectionState.Open)
                        serverConnection.Open();

                    bool isOpen = serverConnection.State == ConnectionState.Open;

                    // mi disconnetto subito
                    serverConnection.Close();

                    // genero eccezioni custom
                    if (!isOpen)
                        throw new InvalidOperationException("Unable to open connection");
                    IDbCommand command = serverConnection.CreateCommand();

                    if (command == null)
                        throw new InvalidOperationException("Unable to create a new command");

                    // se la connessione ha un database, provo a leggere qualcosa dal server, altrimenti il test non viene fatto
                    if (serverConnection.Database.HasContent())
                    {
                        command.CommandText = "select * from sys.tables";
                        command.CommandTimeout = DEFAULT_COMMAND_TIMEOUT;
                        command.CommandType = CommandType.Text;
                        // The connection was closed above, so it has to be reopened for the test
                        // query.
                        if (serverConnection.State != ConnectionState.Open)
                            serverConnection.Open();
                        IDataReader reader = command.ExecuteReader();
                        // chiudo il server
                        serverConnection.Close();
                        if (reader == null)
                            throw new InvalidOperationException("Unable to execute a test query");
                    }
                }
            }
        }

        /// <summary>
        /// Check della conneessione speciificando connessionString and connectionType, 
        /// genera un'eccezione in caso di errore di connessione.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="connectionType"></param>
        public static void CheckConnection(string connectionString, string connectionType)
        {
            CheckConnection(GetNewConnection(connectionString, connectionType));
        }

        /// <summary>
        /// Check della conneessione specificando connessionString and connectionType,
        /// genera un'eccezione in caso di errore di connessione.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="connectionType"></param>
        public static void CheckConnection(string connectionString, Due_DbConnectionTypeAliases connectionType)
        {
            CheckConnection(GetNewConnection(connectionString, connectionType));
        }

        #endregion

        #region Execute Command

        /// <summary>
        /// Esegue il comando che deve restituire 1 solo valore oppure defaultValue se il valore restituito è null
        /// </summary> 
        /// <param name="command"></param>
        /// <param name="conn"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T ExecuteScalar<T>(string command, IDbConnection conn, T defaultValue)
        {
            // Empty text and a null connection are rejected before anything opens the connection.
            if (!command.HasContent())
                throw new ArgumentException("Cannot execute an empty or null command");
            if (conn == null)
                throw new ArgumentNullException("conn", "Cannot execute a command with a null connection");
            using (IDbCommand currentCommand = conn.CreateCommand())
            {
                currentCommand.CommandText = command;
                currentCommand.CommandType = CommandType.Text;
                currentCommand.CommandTimeout = DEFAULT_COMMAND_TIMEOUT;
                // A closed connection is opened and left open. The caller keeps ownership and must
                // close it.
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                object obj = currentCommand.ExecuteScalar();
                // A NULL result or an empty result set returns defaultValue instead of failing the
                // conversion.
                if (object.Equals(obj, DBNull.Value) || obj == null)
                    return defaultValue;
                // Convert.ChangeType needs an IConvertible result. For example, a bigint 5 read as
                // int gives 5, while "abc" read as int throws FormatException.
                T retVal = (T)Convert.ChangeType(obj, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
                if (object.Equals(retVal, DBNull.Value) || retVal == null)
                    return defaultValue;
                return retVal;
            }
        }

        /// <summary>
        /// Esegue il comando che deve restituire 1 solo valore oppure defaultValue se il valore restituito è null
        /// </summary> 
        /// <param name="command"></param>
        /// <param name="conn"></param>
        /// <param name="defaultValue"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public static T ExecuteScalar<T>(string command, IDbConnection conn, IDbTransaction transaction, T defaultValue)
        {
            if (!command.HasContent())
                throw new ArgumentException("Cannot execute an empty or null command");
            if (conn == null)
                throw new ArgumentNullException("conn", "Cannot execute a command with a null connection");
            using (IDbCommand currentCommand = conn.CreateCommand())
            {
                currentCommand.CommandText = command;
                currentCommand.CommandTimeout = DEFAULT_COMMAND_TIMEOUT;
                currentCommand.CommandType = CommandType.Text;
                // The transaction must belong to conn. SqlClient refuses to run a command on a
                // connection with a pending local transaction unless the command carries it.
                currentCommand.Transaction = transaction;
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                object obj = currentCommand.ExecuteScalar();
                if (object.Equals(obj, DBNull.Value) || obj == null)
                    return defaultValue;
                T retVal = (T)Convert.ChangeType(obj, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
                if (object.Equals(retVal, DBNull.Value) || retVal == null)
                    return defaultValue;
                return retVal;
            }
        }

        /// <summary>
        /// Esegue un command senza parametri e restituisce il count di records eseguiti
        /// </summary>
        /// <param name="command"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string command, IDbConnection conn)
        {
            if (!command.HasContent())
                throw new ArgumentException("Cannot execute an empty or null command");
            if (conn == null)
                throw new ArgumentNullException("conn", "Cannot execute a command with a null connection");
            using (IDbCommand currentCommand = conn.CreateCommand())
            {
                currentCommand.CommandText = command;
                currentCommand.CommandText = currentCommand.CommandText;
                currentCommand.CommandTimeout = DEFAULT_COMMAND_TIMEOUT;
                currentCommand.CommandType = CommandType.Text;
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                return currentCommand.ExecuteNonQuery();
            }
        }

        public static int ExecuteNonQuery(string command, IDbConnection conn, IDbTransaction transaction)
        {
            if (!command.HasContent())
                throw new ArgumentException("Cannot execute an empty or null command");
            if (conn == null)
                throw new ArgumentNullException("conn", "Cannot execute a command with a null connection");
            // Unlike the ExecuteScalar overload, a null transaction is rejected here instead of
            // meaning "no transaction".
            if (transaction == null)
                throw new ArgumentNullException("transaction", "Cannot execute a command with a null transaction");
            using (IDbCommand currentCommand = conn.CreateCommand())
            {
                currentCommand.CommandText = command;
                currentCommand.CommandText = currentCommand.CommandText;
                currentCommand.CommandTimeout = DEFAULT_COMMAND_TIMEOUT;
                currentCommand.CommandType = CommandType.Text;
                currentCommand.Transaction = transaction;
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                return currentCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Esegue un comando non restituendo il conteggio degli elementi interessati e 
        /// utilizza la collezione passata in paramtero.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="conn"></param>
        /// <param name="parameters"></param>
        /// <param name="commandType"></param>
        public static void ExecuteNonQuery(IDbConnection conn, string command, IDictionary<string, object> parameters, CommandType commandType)
        {
            if (!command.HasContent())
                throw new ArgumentException("Cannot execute an empty or null command");
            if (conn == null)
                throw new ArgumentNullException("conn", "Cannot execute a command with a null connection");
            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = command;
                cmd.CommandTimeout = DEFAULT_COMMAND_TIMEOUT;
                cmd.CommandType = commandType;
                // Parameters are attached before the connection is opened. A null or empty
                // dictionary adds none.
                AddParameters(cmd, parameters);
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Esegue un comando non restituendo il conteggio degli elementi interessati e utilizza la 
        /// collezione passata in parametro.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="conn"></param>
        /// <param name="transaction"></param>
        /// <param name="parameters"></param>
        /// <param name="commandType"></param>
        public static void ExecuteNonQuery(IDbConnection conn, string command, IDbTransaction transaction, IDictionary<string, object> parameters, CommandType commandType)
        {
            if (!command.HasContent())
                throw new ArgumentException("Cannot execute an empty or null command");
            if (conn == null)
                throw new ArgumentNullException("conn", "Cannot execute a command with a null connection");
            if (transaction == null)
                throw new ArgumentNullException("transaction", "Cannot execute a command with a null transaction");
            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = command;
                cmd.CommandTimeout = DEFAULT_COMMAND_TIMEOUT;
                cmd.Transaction = transaction;
                cmd.CommandType = commandType;
                AddParameters(cmd, parameters);
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        #endregion

        #region Add Parameters

        /// <summary>
        /// Aggiunge un parametro al command e restituisce il parametro aggiunto
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static IDbDataParameter AddParameter(IDbCommand cmd, string name, DbType type, ParameterDirection direction)
        {
            IDbDataParameter parameter = cmd.CreateParameter();
            parameter.DbType = type;
            parameter.Direction = direction;
            parameter.ParameterName = name;
            cmd.Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Aggiunge un parametro al command e restituisce il parametro aggiunto
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="direction"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static IDbDataParameter AddParameter(IDbCommand cmd, string name, DbType type, ParameterDirection direction, object value)
        {
            IDbDataParameter parameter = cmd.CreateParameter();
            parameter.DbType = type;
            parameter.Direction = direction;
            parameter.ParameterName = name;
            parameter.Value = value;
            cmd.Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Aggiunge un parametro al command e restituisce il parametro aggiunto
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="direction"></param>
        /// <param name="size"></param>
        /// <param name="precision"></param>
        /// <returns></returns>
        public static IDbDataParameter AddParameter(IDbCommand cmd, string name, DbType type, ParameterDirection direction, int size, byte precision)
        {
            IDbDataParameter parameter = cmd.CreateParameter();
            parameter.DbType = type;
            parameter.Direction = direction;
            parameter.ParameterName = name;
            parameter.Size = size;
            parameter.Precision = precision;
            cmd.Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Aggiunge un parametro al command e restituisce il parametro aggiunto
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="direction"></param>
        /// <param name="value"></param>
        /// <param name="size"></param>
        /// <param name="precision"></param>
        /// <returns></returns>
        public static IDbDataParameter AddParameter(IDbCommand cmd, string name, DbType type, ParameterDirection direction, object value, int size, byte precision)
        {
            IDbDataParameter parameter = cmd.CreateParameter();
            parameter.DbType = type;
            parameter.Direction = direction;
            parameter.ParameterName = name;
            parameter.Value = value;
            parameter.Size = size;
            parameter.Precision = precision;
            cmd.Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Aggiunge tutti gli elementi della collezione come parametri
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="parameters"></param>
        public static void AddParameters(IDbCommand cmd, IDictionary<string, object> parameters)
        {
            // A null dictionary is treated the same as an empty one.
            if (parameters == null || parameters.Count == 0)
                return;
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                // Keys may be given with or without the prefix: "id" and "@id" both become "@id".
                string name = GetSqlParameterName(pair.Key);
                // The type is inferred from the runtime value, so a null value gets DbType.String.
                DbType type = GetDbType(pair.Value);
                object value = pair.Value ?? DBNull.Value;
                AddParameter(cmd, name, type, ParameterDirection.Input, value);
            }
        }

        /// <summary>
        /// Infers a valid T-SQL parameter name from the input string. The return value
        /// also contains the SQL_PARAMETER_PREFIX
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        private static string GetSqlParameterName(string parameterName)
        {
            // An empty key throws here, midway through AddParameters, and leaves earlier
            // parameters already attached to the command.
            if (!parameterName.HasContent())
                throw new ArgumentException("Cannot get valid parameter name from an empty, blank or null string");
            if (!parameterName.StartsWith(SQL_PARAMETER_PREFIX))
                return SQL_PARAMETER_PREFIX + parameterName;
            else
                return parameterName;
        }

        /// <summary>
        /// Restituisce il DbType in base al valore
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static DbType GetDbType(object val)
        {
            // At most one test can match, because the types are distinct. Anything unmatched, such
            // as byte, Guid or null, stays String.
            DbType retType = DbType.String;
            if (val is DateTime)
                retType = DbType.DateTime;
            if (val is Double)
                retType = DbType.Double;
            if (val is Boolean)
                retType = DbType.Boolean;
            if (val is decimal)
                retType = DbType.Decimal;
            // A float value is sent as Decimal, not as Single or Double.
            if (val is float)
                retType = DbType.Decimal;
            if (val is int)
                retType = DbType.Int32;
            if (val is short)
                retType = DbType.Int16;
            if (val is long)
                retType = DbType.Int64;
            return retType;
        }

        #endregion

        #region Parameters Extension Methods

        /// <summary>
        /// Restituisce un new command
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="commandText"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        public static IDbCommand GetNewCommand(this IDbConnection conn, string commandText, CommandType commandType)
        {
            // create the command object
            if (conn == null)
                throw new ArgumentNullException("conn", "Cannot generate a new command without a valid connection");
            // The command is not bound to any transaction and the connection is not opened. The
            // caller disposes the command.
            IDbCommand command = conn.CreateCommand();
            command.CommandText = commandText;
            command.CommandType = commandType;
            command.CommandTimeout = DEFAULT_COMMAND_TIMEOUT;
            return command;
        }

        /// <summary>
        /// Aggiunge un parametro al command creando un nuovo IDbDataParameter con tipo specificato
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="command"></param>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        /// <param name="dbType"></param>
        public static IDbDataParameter AddParameter<T>(this IDbCommand command, string parameterName, T parameterValue, DbType dbType)
        {
            // The extension form takes the value before the type, which keeps it apart from the
            // static overloads that take direction before value.
            return command.AddParameter(parameterName, parameterValue, dbType, ParameterDirection.Input);
        }

        /// <summary>
        /// Aggiunge un parametro al command creando un nuovo IDbDataParameter con tipo specificato
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="command"></param>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        /// <param name="dbType"></param>
        /// <param name="direction"></param>
        public static IDbDataParameter AddParameter<T>(this IDbCommand command, string parameterName, T parameterValue, DbType dbType, ParameterDirection direction)
        {
            IDbDataParameter outValue = command.CreateParameter();
            outValue.Value = parameterValue;
            outValue.ParameterName = parameterName;
            outValue.DbType = dbType;
            outValue.Direction = direction;
            command.Parameters.Add(outValue);
            return outValue;
        }

        /// <summary>
        /// Restituisce una stringa che descrive il comando e i suoi parametri
        /// </summary>
        /// <param name="command"></param>
        /// <param name="addParametersNames"></param>
        /// <returns></returns>
        public static string DescribeCommand(IDbCommand command, bool addParametersNames)
        {
            if (command == null)
                return null;
            // Build the string
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append(command.CommandText);
            if (command.CommandType == CommandType.StoredProcedure)
            {
                strBuilder.Append("(");
                if (command.Parameters != null && command.Parameters.Count > 0)
                {
                    for (int count = 0; count < command.Parameters.Count; count++)
                    {
                        // Entries that are not IDbDataParameter print nothing, but the separator
                        // is still written, so positions stay aligned with the parameter list.
                        IDbDataParameter param = command.Parameters[count] as IDbDataParameter;
                        if (param != null)
                            strBuilder.Append(DescribeCommandParameter(param, addParametersNames));
                        if (count < command.Parameters.Count - 1)
                            strBuilder.Append(", ");
                    }
                }
                strBuilder.Append(")");
            }
            else if (command.Parameters != null && command.Parameters.Count > 0)
            {
                // For text commands, parameters are listed one per line below the SQL instead of
                // in call form.
                strBuilder.Append("\r\n\r\nwith parameters:\r\n");
                DescribeCommandParameters(command.Parameters, strBuilder, addParametersNames);
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Appende al buffer la descrizione dei parametri
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="sb"></param>
        /// <param name="addParametersNames"></param>
        public static void DescribeCommandParameters(IList parameters, StringBuilder sb, bool addParametersNames)
        {
            for (int count = 0; count < parameters.Count; count++)
            {
                // Get the Parameter Name
                IDbDataParameter param = parameters[count] as IDbDataParameter;
                sb.Append(DescribeCommandParameter(param, addParametersNames));
                if (count < parameters.Count - 1)
                    sb.Append(Due_StringUtils.ReturnNewLine);
            }
        }

        /// <summary>
        /// Appende al buffer la descrizione dei parametri
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="sb"></param>
        /// <param name="addParametersNames"></param>
        /// <param name="includeOnlyColumnNames"></param>
        public static void DescribeCommandParameters(IList parameters, StringBuilder sb, bool addParametersNames, List<string> includeOnlyColumnNames)
        {
            DescribeCommandParameters(parameters, sb, addParametersNames, false, includeOnlyColumnNames);
        }

        /// <summary>
        /// Appende al buffer la descrizione dei parametri
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="sb"></param>
        /// <param name="addParametersNames"></param>
        /// <param name="addParametersTypes"></param>
        /// <param name="includeOnlyColumnNames"></param>
        public static void DescribeCommandParameters(IList parameters, StringBuilder sb, bool addParametersNames,
            bool addParametersTypes, List<string> includeOnlyColumnNames)
        {
            for (int count = 0; count < parameters.Count; count++)
            {
                // Get the Parameter Name
                IDbDataParameter param = parameters[count] as IDbDataParameter;
                // The filter compares names with "@" removed, so the list must hold bare names
                // like "Id". A null or empty list includes every parameter.
                if (includeOnlyColumnNames == null || includeOnlyColumnNames.Count == 0 ||
                    includeOnlyColumnNames.Contains(param.ParameterName.Replace("@", string.Empty)))
                {
                    sb.Append(DescribeCommandParameter(param, addParametersNames, addParametersTypes));
                    if (count < parameters.Count - 1)
                        sb.Append(", " + Due_StringUtils.ReturnNewLine);
                }
            }
        }

        /// <summary>
        /// Aggiunge il nome del parametro al buffer passato e lo formatta in base al tipo di dato 
        /// del valore attribuito. Se addParametersNames è true, vengono aggiunti prima del valore anche
        /// il nome del parametro.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="addParametersNames"></param>
        /// <param name="addParamtersTypes"></param>
        /// <returns></returns>
        public static string DescribeCommandParameter(IDbDataParameter p, bool addParametersNames, bool addParamtersTypes)
        {
            if (p == null)
                return null;
            StringBuilder retVal = new StringBuilder();
            if (addParametersNames)
            {
                // The "@" is added only to the displayed text. The parameter name itself is left
                // unchanged.
                if (!p.ParameterName.StartsWith("@"))
                    retVal.Append("@");
                retVal.Append(p.ParameterName);
                if (addParamtersTypes)
                {
                    retVal.Append(" as ");
                    retVal.Append(p.DbType);
                }
                retVal.Append(" = ");
            }
            // Format the parameter value based on the datatype.
            switch (p.DbType)
            {
                // Text and date types are shown in quotes, but the value is not escaped. The
                // output is meant for reading, not for execution.
                case DbType.AnsiString:
                case DbType.Date:
                case DbType.DateTime:
                case DbType.String:
                case DbType.Time:
                case DbType.AnsiStringFixedLength:
                case DbType.StringFixedLength:
                case DbType.Xml:
                case DbType.DateTime2:
                case DbType.DateTimeOffset:
                    retVal.Append("'");
                    retVal.Append(p.Value);
                    retVal.Append("'");
                    break;
                default:
                    retVal.Append(p.Value);
                    break;
            }
            return retVal.ToString();
        }

        /// <summary>
        /// Aggiunge il nome del parametro al buffer passato e lo formatta in base al tipo di dato 
        /// del valore attribuito. Se addParametersNames è true, vengono aggiunti prima del valore anche
        /// il nome del parametro.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="addParametersNames"></param>
        /// <returns></returns>
        public static string DescribeCommandParameter(IDbDataParameter p, bool addParametersNames)
        {
            return DescribeCommandParameter(p, addParametersNames, false);
        }

        #endregion

        #region Query comparison

        /// <summary>
        /// Esegue una query di tipo inner join su un numero arbitrario di tabelle. 
        /// Il metodo esegue una join ricorsiva su più tabelle attraverso 
        /// l'uso della clausola AS per dare un alias agli oggetti di join.
        /// </summary>
        /// <param name="tables"></param>
        /// <param name="matchColumns"></param>
        /// <param name="outputColumns"></param>
        /// <returns></returns>
        public static string GetInnerJoinQuery(string[] tables, string[] matchColumns, string outputColumns)
        {
            // At least two tables and one match column are required, since a single table has
            // nothing to join.
            if (tables == null || tables.Length < 2)
                throw new ArgumentException("Cannot generate an inner join query without a valid set of table names", "tables");
            if (matchColumns == null || matchColumns.Length < 1)
                throw new ArgumentException("Cannot generate an inner join query without a valid set of match columns", "matchColumns");
            // if no output is specified, returns all columns
            if (!outputColumns.HasContent())
                outputColumns = "*";
            string query = "SELECT " + outputColumns + "\r\n FROM " + tables[0] + " AS t0";
            // perform nestes, recursive inner join on all tables
            for (int i = 1; i < tables.Length; i++)
            {
                query += "\r\n INNER JOIN " + tables[i] + " AS t" + i + "\r\n ON ";
                for (int j = 0; j < matchColumns.Length; j++)
                {
                    // Each table is joined to the one before it, not to t0. For tables A,B,C on
                    // "id" this gives t0.id=t1.id and then t1.id=t2.id. Table and column names are
                    // inserted raw.
                    query += " t" + (i - 1) + "." + matchColumns[j] + "=t" + i + "." + matchColumns[j] + " ";
                    if (j < matchColumns.Length - 1)
                        query += "\r\n AND ";
                }
            }
            // The query is logged without checking IsDebugEnabled, so it is built into a log call
            // even when debug output is off.
            _log.Debug("GetInnerJoinQuery: " + query);
            return query;
        }

        /// <summary>
        /// Verifica che due database contengano gli stessi dati sulla base delle chiavi specificate, confrontando
        /// quanti elementi effettivamente corrispondono.
        /// Restituisce il numero di coppie che matchano effettivamente trovate nella tabella di punta (primo nome)
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="tables"></param>
        /// <param name="matchColumns"></param>
        /// <param name="expecedMatchCount"></param>
        /// <param name="retrievedMatches"></param>
        /// <param name="compareCommand">espressione restituita dal metodo</param>
        /// <returns></returns>
        public static bool TablesHasSameData(IDbConnection conn, string[] tables, string[] matchColumns, int expecedMatchCount,
            out int retrievedMatches, out string compareCommand)
        {
            if (conn == null)
                throw new ArgumentNullException("conn", "Cannot compare data without a valid connection");
            if (conn.State != ConnectionState.Open)
                conn.Open();
            // The count expression is aliased so the single scalar result can be read directly.
            compareCommand = GetInnerJoinQuery(tables, matchColumns, "count(*) as Total");
            using (IDbCommand cmd = conn.GetNewCommand(compareCommand, CommandType.Text))
            {
                // COUNT(*) returns int in SQL Server, so the unboxing cast holds. It would throw
                // if the server returned bigint.
                retrievedMatches = (int)cmd.ExecuteScalar();
                // The match count is returned even when the comparison is false, for reporting.
                return expecedMatchCount == retrievedMatches;
            }
        }

        #endregion

        #region Number of rows in a table

        /// <summary>
        /// Restituisce il numero di righe che vengono restituite da un comando "select count(columnName) from tableName"
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static int GetTableCount(IDbConnection conn, string tableName, string columnName)
        {
            // {0} is the table and {1} the column, both inserted without quoting. COUNT(column)
            // skips NULLs, so "*" is needed to count every row.
            string test = string.Format("select count({1}) from {0}", tableName, columnName);
            using (IDbCommand cmd = GetNewCommand(conn, test, CommandType.Text))
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                // The unboxing cast to int matches COUNT's int result. The connection is left open
                // if it was opened here.
                return (int)cmd.ExecuteScalar();
            }
        }

        #endregion

        #region List manipulation

        public static List<SqlParameter> GetClone(List<SqlParameter> commandParameters)
        {
            if (commandParameters == null)
                return null;
            List<SqlParameter> retVal = new List<SqlParameter>();
            foreach (SqlParameter source in commandParameters)
            {
                SqlParameter destination = new SqlParameter();
                source.CopyProperties(destination);
                retVal.Add(destination);
            }
            return retVal;
        }

        #endregion

        #region Stored Procedure constants

        public static readonly CultureInfo DEFAULT_SQL_SERVER_DATA_CONVERSION_CULTURE = new CultureInfo("en-US");

        /// <summary>
        /// Restituisce un long per la sua chiamata a una stored procedure
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetIntStoredProcedureParameter(long? value)
        {
            // A null value becomes the SQL literal null, without quotes, for building EXEC text.
            if (!value.HasValue || !value.HasValue)
                return "null";
            return value.Value.ToString();
        }

        /// <summary>
        /// Restituisce un datetime per la sua chiamata a una stored procedure
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string GetDateTimeStoredProcedureParameter(DateTime? dt)
        {
            if (!dt.HasValue || !dt.HasValue)
                return "null";
            // Ticks are 100-nanosecond units from 0001-01-01, so the conversion depends on
            // dbo.TicksToDateTime existing in the target database. DateTime.Kind is not carried
            // over.
            return @"[dbo].[TicksToDateTime](" + dt.Value.Ticks + ")";
        }

        /// <summary>
        /// Restituisce una stringa opportunamente escaped per la sua chiamata a una stored procedure
        /// </summary>
        /// <param name="text"></param>
        /// <param name="nullOnEmpty"></param>
        /// <returns></returns>
        public static string GetStringStoredProcedureParameter(string text, bool nullOnEmpty)
        {
            if (text == null)
                return "null";
            // With nullOnEmpty, "" becomes null. Without it, "" becomes the empty literal ''.
            if (string.IsNullOrEmpty(text) && nullOnEmpty)
                return "null";
            return "'" + EscapeForSqlParameter(text) + "'";
        }

        /// <summary>
        /// Raddoppia i caratteri ' all'interno delle stringhe SQL così
        /// da accettare le apici singole come caratteri, e rimuove i marcatori di commento
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string EscapeForSqlParameter(string text)
        {
            if (text == null)
                return null;
            // Quotes are doubled first, so "O'Brien" becomes "O''Brien". Comment markers are then
            // removed from the data itself, so "a--b" is stored as "ab".
            return text.Replace("'", "''").Replace("--", "").Replace("/*", "").Replace("*/", "");
        }

        #endregion

        #region Fields
        private static ILog _log = LogManager.GetLogger(typeof(Due_DbUtils));
        #endregion
    }
}
