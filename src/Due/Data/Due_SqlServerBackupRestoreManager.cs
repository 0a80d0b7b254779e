using System;
using System.Data;
using System.Data.SqlClient;
using log4net;
using System.Collections.Generic;
using Due.Events;
using Due.Utils;
using Due.Sys;

namespace Due.Data
{
    /// <summary>
    /// Responsible for manipulation of database files/backups.
    /// </summary>
    public sealed class Due_SqlServerBackupRestoreManager : Due_BaseManager
    {
        /// <summary>
        /// Shared logger for all instances of this manager.
        /// </summary>
        private static ILog _log = LogManager.GetLogger(typeof(Due_SqlServerBackupRestoreManager));

        /// <summary>
        /// Execute full backup of one or more databases.
        /// </summary>
        /// <param name="backupDatabasesPattern">The names of the databases to backup.</param>
        /// <param name="backupFilePath">The path where backup files are generated.</param>
        /// <returns></returns>
        public List<Due_DbBackupInfo> ExecuteFullBackupDatabases(SqlConnection conn, string backupDatabasesPattern, string backupFilePath)
        {
            //argument checking
            if (conn == null)
                throw new ArgumentNullException("conn", "Cannot use a null connection");

            // Ensures the folder ends with a backslash so the backup script can append file names;
            // an empty path is left empty. A null path throws here.
            if (backupFilePath.Length > 0 && !backupFilePath.EndsWith("\\"))
                backupFilePath += "\\";

            _log.DebugFormat("All the databases with a name that matches the pattern expression '{0}' will be backuped in '{1}'", backupDatabasesPattern, backupFilePath);

            //instantiate the return object containg information about dbs just backup'ed
            List<Due_DbBackupInfo> ret = new List<Due_DbBackupInfo>();

            // One row per database backed up, read from the DB_NAME and BACKUP_FILE_NAME columns
            // returned by the configured script.
            using (DataTable results = new DataTable())
            {
                using (var command = conn.CreateCommand())
                {
                    // Timeout and script text both come from application settings, so the backup
                    // behaviour changes with configuration, not with this code.
                    command.CommandTimeout = global::Due.Data.Properties.Settings.Default.BackupTimeout;
                    command.CommandText = global::Due.Data.Properties.Settings.Default.BackupDatabasesScript;
                    Due_DbUtils.AddParameter(command, "@fileNamePattern ", backupDatabasesPattern, DbType.String);
                    // The date parameter is always passed empty.
                    Due_DbUtils.AddParameter(command, "@fileDate ", "", DbType.String);
                    Due_DbUtils.AddParameter(command, "@path ", backupFilePath, DbType.String);

                    using (var adapter = new SqlDataAdapter(command))
                    {
                        adapter.Fill(results);
                        for (int i = 0; i < results.Rows.Count; i++)
                        {
                            string dbName = results.Rows[i]["DB_NAME"] as string;
                            string fileName = results.Rows[i]["BACKUP_FILE_NAME"] as string;
                            ret.Add(new Due_DbBackupInfo(dbName, fileName));
                        }
                    }
                }
            }

            _log.DebugFormat("Completed backup of all databases with a name that matches the pattern expression '{0}'", backupDatabasesPattern);
            return ret;
        }

        /// <summary>
        /// Executes a DB restore.
        /// </summary>
        /// <param name="conn">The conn.</param>
        /// <param name="dbName">The new db name.</param>
        /// <param name="sourceFilePath">Physical name of the source file..</param>
        /// <returns></returns>
        public string ExecuteRestore(SqlConnection conn, string dbName, string sourceFilePath)
        {
            // retrieving info from given connections
            string server;
            string user;
            string pwd;
            string db;
            // Server, user and password are taken from the connection string; the database in that
            // string is ignored in favour of dbName.
            if (!Due_DbUtils.TryParseSqlConnectionString(conn.ConnectionString,
                out server, out db, out user, out pwd))
                throw new InvalidOperationException("Cannot retrieve information from existing connection");

            // alla fine il controllo è lo stesso che nella signature con parametri
            return ExecuteRestore(server, dbName, user, pwd, sourceFilePath);
        }

        /// <summary>
        /// Executes a DB restore.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="dbName">The new db name.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="sourceFilePath">Physical name of the source file.</param>
        /// <returns></returns>
        public string ExecuteRestore(String server, string dbName, string username, string password, string sourceFilePath)
        {
            _log.Debug("Getting new connection...");
            _log.Debug(string.Format("server = {0}", server));
            _log.Debug(string.Format("dbName = {0}", dbName));
            _log.Debug(string.Format("username = {0}", username));
            _log.Debug("password = ******");

            // Connects to tempdb so that the target database is not in use by this connection
            // while it is restored.
            using (SqlConnection conn = Due_DbUtils.GetNewSqlConnection(server, "tempdb", username, password))
            {
                if (conn.State == ConnectionState.Closed)
                {
                    _log.Debug("connection is closed - opening...");
                    conn.Open();
                }

                _log.Debug("Getting new command...");
                using (SqlCommand command = conn.CreateCommand())
                {
                    command.CommandTimeout = global::Due.Data.Properties.Settings.Default.RestoreTimeout;
                    command.CommandText = global::Due.Data.Properties.Settings.Default.RestoreDatabaseScript;
                    Due_DbUtils.AddParameter(command, "@NewDBName", dbName, DbType.String);
                    // Size -1 makes the parameters unbounded so long names and paths are not
                    // truncated.
                    command.Parameters["@NewDBName"].Size = -1;
                    Due_DbUtils.AddParameter(command, "@BackupPath", sourceFilePath, DbType.String);
                    command.Parameters["@BackupPath"].Size = -1;

                    _log.Debug("Getting new reader...");
                    command.ExecuteNonQuery();
                }
            }
            // Always returns null.
            return null;
        }

        /// <summary>
        /// Executes a DB restore.
        /// </summary>
        /// <param name="connectionString">The conn to the database containing the backups.</param>
        /// <param name="dbName">The new db name.</param>
        /// <param name="sourceFilePath">Physical name of the source file.</param>
        /// <returns></returns>
        public string ExecuteRestore(string connectionString, string dbName, string sourceFilePath)
        {
            // The connection is only used to read its connection string; it is never opened here.
            SqlConnection conn = new SqlConnection(connectionString);
            return ExecuteRestore(conn, dbName, sourceFilePath);
        }

        /// <summary>
        /// Executes a DB restore.
        /// </summary>
        /// <param name="connectionString">The conn to the database containing the backups.</param>
        /// <param name="sourceFilePath">Physical name of the source file.</param>
        /// <returns></returns>
        public string ExecuteRestore(string connectionString, string sourceFilePath)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            // The restored database takes the name of the database in the connection string.
            return ExecuteRestore(conn, Due_DbUtils.GetDbName(conn), sourceFilePath);
        }

        /// <summary>
        /// Executes a DB restore.
        /// </summary>
        /// <param name="conn">The conn.</param>
        /// <param name="dbName">The new db name.</param>
        /// <param name="sourceFilePath">Physical name of the source file.</param>
        /// <param name="destinationPath">Physical name of the destination file.</param>
        /// <returns></returns>
        public string ExecuteRestoreWithMove(SqlConnection conn, string dbName, string sourceFilePath, string destinationPath)
        {
            // retrieving info from given connections
            string server;
            string user;
            string pwd;
            string db;
            if (!Due_DbUtils.TryParseSqlConnectionString(conn.ConnectionString,
                out server, out db, out user, out pwd))
                throw new InvalidOperationException("Cannot retrieve information from existing connection");

            // alla fine il controllo è lo stesso che nella signature con parametri
            return ExecuteRestoreWithMove(server, dbName, user, pwd, sourceFilePath, destinationPath);
        }

        /// <summary>
        /// Executes a DB restore.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="dbName">The new db name.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="sourceFilePath">Physical name of the source file.</param>
        /// <param name="destinationPath">Physical name of the destination file.</param>
        /// <returns></returns>
        public string ExecuteRestoreWithMove(String server, string dbName, string username, string password, string sourceFilePath, string destinationPath)
        {
            _log.Debug("Getting new connection...");
            _log.Debug(string.Format("server = {0}", server));
            _log.Debug(string.Format("dbName = {0}", dbName));
            _log.Debug(string.Format("username = {0}", username));
            _log.Debug("password = ******");
            // A destination path not ending with the platform separator gets a forward slash
            // appended; an empty or null path is passed on unchanged.
            if (Due_StringUtils.HasContent(destinationPath)
                && !destinationPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                destinationPath = destinationPath + "/";
            }

            // As with a plain restore, tempdb is used so this connection does not hold the target
            // database.
            using (SqlConnection conn = Due_DbUtils.GetNewSqlConnection(server, "tempdb", username, password))
            {
                if (conn.State == ConnectionState.Closed)
                {
                    _log.Debug("connection is closed - opening...");
                    conn.Open();
                }

                _log.Debug("Getting new command...");
                using (SqlCommand command = conn.CreateCommand())
                {
                    command.CommandTimeout = global::Due.Data.Properties.Settings.Default.RestoreTimeout;
                    command.CommandText = global::Due.Data.Properties.Settings.Default.RestoreDatabaseWithMoveScript;
                    Due_DbUtils.AddParameter(command, "@NewDBName ", dbName, DbType.String);
                    Due_DbUtils.AddParameter(command, "@BackupPath ", sourceFilePath, DbType.String);
                    Due_DbUtils.AddParameter(command, "@DestinationPath ", destinationPath, DbType.String);

                    _log.Debug("Getting new reader...");
                    command.ExecuteNonQuery();
                }
            }
            // Always returns null.
            return null;
        }

        /// <summary>
        /// Executes a DB restore.
        /// </summary>
        /// <param name="connectionString">The conn to the database containing the backups.</param>
        /// <param name="dbName">The new db name.</param>
        /// <param name="sourceFilePath">Physical name of the source file.</param>
        /// <param name="destinationPath">Physical name of the destination file.</param>
        /// <returns></returns>
        public string ExecuteRestoreWithMove(string connectionString, string dbName, string sourceFilePath, string destinationPath)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            return ExecuteRestoreWithMove(conn, dbName, sourceFilePath, destinationPath);
        }

        /// <summary>
        /// Executes a DB restore.
        /// </summary>
        /// <param name="connectionString">The conn to the database containing the backups.</param>
        /// <param name="sourceFilePath">Physical name of the source file.</param>
        /// <param name="destinationPath">Physical name of the destination file.</param>
        /// <returns></returns>
        public string ExecuteRestoreWithMove(string connectionString, string sourceFilePath, string destinationPath)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            // The restored database takes the name of the database in the connection string.
            return ExecuteRestoreWithMove(conn, Due_DbUtils.GetDbName(conn), sourceFilePath, destinationPath);
        }

        /// <summary>
        /// Deletes a database.
        /// </summary>
        /// <param name="conn">The server.</param>
        /// <param name="dbName">Name of the db.</param>
        public void Drop(SqlConnection conn, string dbName)
        {
            // retrieving info from given connections
            string server;
            string user;
            string pwd;
            string db;
            // Only server and credentials are taken from the connection; the database to drop is
            // the dbName argument.
            if (!Due_DbUtils.TryParseSqlConnectionString(conn.ConnectionString,
                out server, out db, out user, out pwd))
                throw new InvalidOperationException("Cannot retrieve information from existing connection");

            // alla fine il controllo è lo stesso che nella signature con parametri
            Drop(server, user, pwd, dbName);

        }

        /// <summary>
        /// Drops the specified database.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="dbName">Name of the db.</param>
        public void Drop(String server, string username, string password, string dbName)
        {
            _log.Debug("Getting new connection...");
            _log.Debug(string.Format("server = {0}", server));
            _log.Debug(string.Format("dbName = {0}", dbName));
            _log.Debug(string.Format("username = {0}", username));
            _log.Debug("password = ******");

            // Connecting to tempdb keeps this session from holding the database being dropped.
            using (SqlConnection conn = Due_DbUtils.GetNewSqlConnection(server, "tempdb", username, password))
            {
                if (conn.State == ConnectionState.Closed)
                {
                    _log.Debug("connection is closed - opening...");
                    conn.Open();
                }

                _log.Debug("Getting new command...");
                using (SqlCommand command = conn.CreateCommand())
                {
                    // altering DB in single user mode to kill every other connection
                    command.CommandType = CommandType.Text;
                    // Single user mode with immediate rollback disconnects other sessions and
                    // rolls back their open work, so the DROP that follows is not blocked.
                    command.CommandText = string.Format("ALTER DATABASE [{0}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE", QuoteName(dbName));
                    _log.Debug(string.Format("setting db [{0}] in single user mode", dbName));
                    command.ExecuteNonQuery();
                    _log.Debug(string.Format("db [{0}] is now in single user mode", dbName));
                }

                _log.Debug("Getting new command...");
                using (SqlCommand command = conn.CreateCommand())
                {
                    // dropping db
                    command.CommandType = CommandType.Text;
                    // Must run after the single user switch on the same connection, or other
                    // sessions could still block the drop.
                    command.CommandText = string.Format("DROP DATABASE [{0}]", QuoteName(dbName));
                    _log.Debug(string.Format("dropping db [{0}]", dbName));
                    command.ExecuteNonQuery();
                    _log.Debug(string.Format("db [{0}] has been dropped", dbName));
                }
            }
        }

        /// <summary>
        /// Doubles closing brackets so the name stays a single bracketed identifier. Example: "a]b"
        /// becomes "a]]b", written as [a]]b].
        /// </summary>
        private static string QuoteName(string name)
        {
            return name == null ? null : name.Replace("]", "]]");
        }
    }
}
