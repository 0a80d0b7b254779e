/*
 * Holds the shared state and services for one installer run: the injected managers, the option and
 * progress flags for simulation, cloning and backup, and the callback properties that report to
 * the user. Connection setup comes first: ConnectToCompanyDbServer or ConnectTo tests a connection
 * and hands its provider to ConnectionManager, and the script-tracking and version queries then
 * open new connections through that manager. Update scripts are located through UpgradeHandler for
 * a given software version. Each script run is recorded as a start row, which an end or error
 * update later closes, in a results table whose statements are skipped when the table is absent. A
 * separate group of methods builds its own connection from registry settings to read or upsert
 * single rows of the settings table and to list database files close to their size cap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using log4net;
using ZennoFen.Due.ApplicationInstaller;
using Due.ApplicationInfo;
using Due.BootStrapper;
using Due.Compression;
using Due.Crypto;
using Due.Data;
using Due.DemoManagement;
using Due.Events;
using Due.Sys;
using Due.Utils;
using System.Text.RegularExpressions;

namespace Due.ApplicationInstaller
{
    /// <summary>
    /// Collaborators arrive through the constructor and cannot be reassigned afterwards. The
    /// remaining public properties are plain settable state with no validation, so their values
    /// depend on the order in which callers set them.
    /// </summary>
    public class Due_AI_Context : Due_AI_IContext
    {
        /// <summary>
        /// Lazily filled cache for GetSoftwareInstallationFolderPath. It stays null until the first
        /// call, and also after a call where the registry lookup returned null, so in that case the
        /// lookup repeats on the next call.
        /// </summary>
        private string _softwareInstallationFolderPath;

        public bool SilentInstallation { get; set; }

        /// <summary>
        /// Lista di comandi da eseguire sul database aziendale
        /// </summary>
        public List<Due.ApplicationInfo.UpgradeCommand> SqlCommands { get; set; }

        #region Tutte le opzioni possibili per l'aggiornamento 

        /// <summary>
        /// Forza il backup di tutti i database aziendali e delle più importanti cartelle
        /// </summary>
        public bool IsAlwaysBackup { get; set; }

        /// <summary>
        /// Forza la chiusura automatica dei processi se l'installazione le rileva in esecuzione
        /// </summary>
        public bool IsCloseAllProcessAutomatic { get; set; }

        /// <summary>
        /// Indica se l'aggiornamento è andato a buon fine. 
        /// Se false, è possibile tornare alla versione precedente del programma e dei dati
        /// </summary>
        public bool IsInstallationOk { get; set; }

        /// <summary>
        /// Data installazione aggiornamento
        /// </summary>
        public DateTime? InstallationDate { get; set; }

        /// <summary>
        /// Tiene conto del workflow degli aggiornamenti
        /// </summary>
        public Due_AI_AWokflow WorkFlow { get; set; }

        /// <summary>
        /// Set once by the constructor, and the private setter keeps the reference fixed for the
        /// life of the context. The object it points to can still change state, as
        /// ConnectionManager does when a connect method gives it a new provider.
        /// </summary>
        public Due_UpgradeHandler UpgradeHandler { get; private set; }

        public Due_ConnectionManager ConnectionManager { get; private set; }

        public Due_SqlServerBackupRestoreManager BackupRestoreManager { get; private set; }

        public Due_SqlScriptsManager SqlScriptManager { get; private set; }

        public Due_ICompressionManager CompressionManager { get; private set; }

        public Due.ApplicationInfo.Due_SoftwareInstanceInfoManager SoftwareInstanceInfoManager { get; private set; }

        /// <summary>
        /// Source of the product executable name, file and version used by DueProcessName,
        /// ProductExecutableFile, GetCurrentSoftwareVersion, the database version lookup and the
        /// version rules, so it must not be null for any of them.
        /// </summary>
        public AutoDiscoveringSoftwareInfoManager DueInfoManager { get; private set; }
        public Due_SqlServerInfoManager SqlServerInfoManager { get; private set; }

        /// <summary>
        /// TRUE se il pc corrente è il database server aziendale
        /// </summary>
        public bool IsCurrentPcTheCompanyDatabasesServer { get; private set; }

        /// <summary>
        /// Nome del processo per [l'eventuale chiusura automatica]
        /// Senza l'estensione ".exe", per poterlo usare con Process.Start
        /// </summary>
        public string DueProcessName
        {
            // Evaluated on each read, so it always follows what the info manager reports at that
            // moment.
            get { return DueInfoManager.ProductExecutableNameWithoutExtension; }
        }

        /// <summary>
        /// Its Directory.Name is what the registry connection provider is built with in the
        /// company-server connect methods, so the executable's folder name selects which instance's
        /// registry settings are read.
        /// </summary>
        public FileInfo ProductExecutableFile
        {
            get { return DueInfoManager.ProductExecutableFile; }
        }

        /// <summary>
        /// Both pattern arrays are passed through unchanged from the constructor. Nothing in this
        /// class applies them, and a null array is stored as null.
        /// </summary>
        public Regex[] DirectoriesNotBackupedRegex { get; private set; }

        public Regex[] FilesNotBackupedRegex { get; private set; }

        #region Opzioni avanzate

        /// <summary>
        /// Filtro per lista dei database di Due
        /// </summary>
        public string CompanyDatabaseNamePattern { get; private set; }

        #region Database da aggiornare

        /// <summary>
        /// Connection string del database da aggiornare
        /// </summary>
        public string DatabaseToUpdateConnStr { get; set; }

        /// <summary>
        /// Nome del database da aggiornare
        /// </summary>
        public string DatabaseToUpdateName
        {
            // Parses the connection string on every read and returns only the database part. The
            // boolean result of the parse is ignored, so when parsing fails the value is whatever
            // the parser left in its out argument.
            get
            {
                string server;
                string db;
                string user;
                string password;

                Due_DbUtils.TryParseSqlConnectionString(DatabaseToUpdateConnStr, out server, out db, out user, out password);

                return db;
            }
        }

        /// <summary>
        /// Indica se il database da aggiornare è di produzione o di qualità
        /// </summary>
        public Due_UpgradeHandler.DbType? TypeOfDatabaseToUpdate { get; set; }

        #endregion

        #endregion

        #region Aggiornamento

        /// <summary>
        /// True se è stato trovato almeno un aggiornamento
        /// </summary>
        public bool UpdateFound { get; set; }

        /// <summary>
        /// True se il download è stato effettuato e la il pacchetto è pronto per l'installazione
        /// </summary>
        public bool DownloadPerformed
        {
            // Reads through to UpgradeHandler on each access rather than storing a value, so it
            // reflects the handler's current state, as UpdatePackageType below does too.
            get { return UpgradeHandler.IsUpgradeDownloadedAndReadyForInstallation; }
        }

        public Due_UpgradeHandler.UpdatePackageType UpdatePackageType
        {
            get { return UpgradeHandler.AvailableUpgradePackageType; }
        }

        #endregion

        #region Simulazione

        /// <summary>
        /// True se è stata già effettuate una simulazione.
        /// </summary>
        public bool SimulationPerformed { get; set; }

        /// <summary>
        /// Meaningful only together with SimulationPerformed. The constructor does not set it, so
        /// it starts as false.
        /// </summary>
        public bool SimulationOutcome { get; set; }

        #endregion

        #region Clonazione dei database di produzione

        /// <summary>
        /// True se è stata effettuata la clonazione dei database aziendali
        /// </summary>
        public bool DatabasesCloningPerformed { get; set; }


        /// <summary>
        /// Lista dei database aziendali appena clonati, utilizzata per cancellarli alla fine dell'installazione
        /// </summary>
        public List<string> ClonedDatabases { get; private set; }

        #endregion

        #region Backup

        /// <summary>
        /// Lista dei database e relativi file di backup dove sono stati salvati
        /// </summary>
        public List<Due_DbBackupInfo> BackedUpDatabases { get; set; }

        /// <summary>
        /// True se è stato effettuato il backup dei databases aziendali
        /// </summary>
        public bool DatabesesBackupPerformed { get; set; }

        /// <summary>
        /// Cartella in cui memorizzare il backup dei file binari e delle cartelle
        /// </summary>
        public string BinBackupPath { get; set; }

        #endregion

        #region Demo

        /// <summary>
        /// Both demo lists start as null, because the constructor does not create them, unlike
        /// ClonedDatabases and BackedUpDatabases.
        /// </summary>
        public List<Demo> AvailableDemos { get; set; }

        public List<Demo> SelectedDemos { get; set; }

        #endregion

        #endregion

        #region Reset

        /// <summary>
        /// Values for a fresh installation, set and read by callers. Nothing in this class uses
        /// them.
        /// </summary>
        public int IdDelSoftwareDaInstallare { get; set; }
        public string NomeDelSoftwareDaInstallare { get; set; }
        public string VersioneDelSoftwareDaInstallare { get; set; }
        public bool WantToInstallDemo { get; set; }
        public string TargetInstanceName { get; set; }
        public string DbNameToCreate { get; set; }
        public string UserNameToCreateDb { get; set; }
        public string PasswordToCreateDb { get; set; }

        #endregion

        /// <summary>
        /// Only stores its arguments and resets progress state. No connection, registry or file
        /// access happens here, so construction does not depend on a reachable server. The
        /// databaseBackupFilter argument is stored as CompanyDatabaseNamePattern.
        /// </summary>
        public Due_AI_Context(Due_UpgradeHandler upgradeHandler
                                , Due_ConnectionManager connectionManager
                                , Due_SqlServerBackupRestoreManager backupRestoreManager
                                , Due_SqlScriptsManager sqlScriptManager
                                , Due_ICompressionManager compressionManager
                                , Due_SoftwareInstanceInfoManager softwareInstanceInfoManager
                                , AutoDiscoveringSoftwareInfoManager dueInfoManager
                                , bool isCurrentPcTheCompanyDatabasesServer
                                , Regex[] directoriesNotBackupedRegex
                                , Regex[] filesNotBackupedRegex
                                , string databaseBackupFilter
                                , string databaseToUpdateConnStr
                                , Due_UpgradeHandler.DbType? typeOfDatabaseToUpdate
                                , Due_SqlServerInfoManager sqlServerInfoManager)
        {
            #region Inizializza tutte le dipendenze

            UpgradeHandler = upgradeHandler;
            ConnectionManager = connectionManager;
            BackupRestoreManager = backupRestoreManager;
            SqlScriptManager = sqlScriptManager;
            CompressionManager = compressionManager;
            SoftwareInstanceInfoManager = softwareInstanceInfoManager;
            DueInfoManager = dueInfoManager;
            SqlServerInfoManager = sqlServerInfoManager;
            IsCurrentPcTheCompanyDatabasesServer = isCurrentPcTheCompanyDatabasesServer;
            DirectoriesNotBackupedRegex = directoriesNotBackupedRegex;
            FilesNotBackupedRegex = filesNotBackupedRegex;
            CompanyDatabaseNamePattern = databaseBackupFilter;
            DatabaseToUpdateConnStr = databaseToUpdateConnStr;
            TypeOfDatabaseToUpdate = typeOfDatabaseToUpdate;

            #endregion

            #region Inizializzazione campi principali

            // Progress flags start false so a new context reports no work done. The two lists are
            // created here so callers can add to them without null checks. SqlCommands, the demo
            // lists, InstallationDate and WorkFlow stay null until a caller sets them.
            UpdateFound = false;

            SimulationPerformed = false;

            DatabasesCloningPerformed = false;
            ClonedDatabases = new List<string>();

            BackedUpDatabases = new List<Due_DbBackupInfo>();
            DatabesesBackupPerformed = false;

            #endregion
        }

        /// <summary>
        /// Reads registry values only and opens no connection. It returns true when both the server
        /// and the user name settings have content, so a configured but unreachable server still
        /// returns true.
        /// </summary>
        public bool IsCompanyDbServerConfigured()
        {
            _log.Debug("Retrieving server settings from registry...");
            var server = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "server");
            _log.Debug(string.Format("server = {0}", server));

            _log.Debug("Retrieving user name settings from registry...");
            var user = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "username");
            _log.Debug(string.Format("user name = {0}", user));

            return server.HasContent() && user.HasContent();
        }

        /// <summary>
        /// Checks reachability without changing ConnectionManager. Connection details come from the
        /// registry provider for the executable folder and are parsed into their parts. They are
        /// then rebuilt into a fresh connection string, with tempdb substituted when no database is
        /// named. Every exception, including a failed parse, is logged and turned into false.
        /// </summary>
        public bool CanConnectToCompanyDbServer()
        {
            var canConnect = false;

            try
            {
                _log.Debug(string.Format("Instantiating Due_SqlRegistryCurrentApplicationInstanceConnectionProvider applicationName = {0} ", ProductExecutableFile.Directory.Name));
                var connectionProvider = new Due_SqlRegistryCurrentApplicationInstanceConnectionProvider(ProductExecutableFile.Directory.Name);
                _log.Debug("Due_SqlRegistryCurrentApplicationInstanceConnectionProvider has been instantiated");

                _log.Debug("Getting connection...");
                // The as cast yields null when the provider returns something other than a
                // SqlConnection. Reading DataSource then throws, and the catch below returns
                // false.
                var conn = connectionProvider.GetNewConnection() as SqlConnection;
                _log.Debug(string.Format("connection retrieved, server = {0}", conn.DataSource));

                var connStr = string.Empty;
                var server = string.Empty;
                var db = string.Empty;
                var user = string.Empty;
                var password = string.Empty;

                _log.Debug("Parsing connection string...");
                if (!Due_DbUtils.TryParseSqlConnectionString(conn.ConnectionString, out server, out db, out user, out password))
                {
                    _log.Error(string.Format("Can not parse connection string: {0}", conn.ConnectionString));
                    throw new InvalidOperationException(string.Format("Can not parse connection string: {0}", conn.ConnectionString));
                }
                _log.Debug("Connection string has been parsed.");

                // Example: a registry connection with a server and a user but no database name
                // becomes a connection to tempdb on the same server with the same credentials.
                if (!db.HasContent())
                {
                    _log.Debug("db is empty, setting to tempdb");
                    db = "tempdb";
                }

                _log.Debug(string.Format("server = {0}", server));
                _log.Debug(string.Format("db = {0}", db));
                _log.Debug(string.Format("user = {0}", user));
                // Only a mask is logged for the password, and an empty password logs as empty.
                _log.Debug(string.Format("password = {0}", password.HasContent() ? "********" : string.Empty));

                conn = new Due_SqlConnectionProvider(Due_DbUtils.GetNewSqlConnectionString(server, db, user, password))
                    .GetNewConnection() as SqlConnection;

                _log.Debug("Checking connection...");
                // CheckConnectionSafe decides the result. The connection built above is only
                // tested and is never handed to ConnectionManager.
                canConnect = Due_DbUtils.CheckConnectionSafe(conn);
                _log.Debug(string.Format("Connection checked, can connect = {0}", canConnect));
            }
            catch (Exception ex)
            {
                _log.Error("Failed testing connection to company db server", ex);
                canConnect = false;
            }

            return canConnect;
        }

        /// <summary>
        /// Targets tempdb, so it needs only server-level access, not access to any company
        /// database.
        /// </summary>
        public void ConnectToCompanyDbServer()
        {
            ConnectToCompanyDbServer("tempdb");
        }

        /// <summary>
        /// Connette l'ambiente di installazione al database aziendale di priorotà maggiore
        /// </summary>
        public void ConnectToCompanyDbServer(string databaseName)
        {
            // Calls TryToConnectToCompanyDbServer up to three times in a row, with no delay, and
            // stops at the first success. Example: failures on attempts one and two followed by a
            // success on the third leave bCanConnect true and nothing is thrown. Three failures
            // rethrow the exception from the third attempt, and the earlier ones are discarded.
            var bCanConnect = false;
            Exception ex = null;

            var i = 0;

            do
            {
                i++;
                try
                {
                    TryToConnectToCompanyDbServer(databaseName);
                    bCanConnect = true;
                }
                catch (Exception exin)
                {
                    ex = exin;
                }
            }
            while (i < 3 && bCanConnect == false);

            if (!bCanConnect)
                throw ex;
        }


        /// <summary>
        /// Builds a connection to databaseName using the server and credentials found in the
        /// registry for this executable folder, ignoring any database the registry names. The
        /// provider goes into ConnectionManager only after a test connection succeeds. A failure at
        /// any step therefore leaves the previous provider in place and surfaces as an exception
        /// for the retry loop in ConnectToCompanyDbServer.
        /// </summary>
        private void TryToConnectToCompanyDbServer(string databaseName)
        {
            _log.Debug("Instantiating Due_SqlRegistryCurrentApplicationInstanceConnectionProvider...");
            var connectionProvider = new Due_SqlRegistryCurrentApplicationInstanceConnectionProvider(ProductExecutableFile.Directory.Name);
            _log.Debug("Due_SqlRegistryCurrentApplicationInstanceConnectionProvider has been instantiated");

            _log.Debug("Requesting to Due_SqlRegistryCurrentApplicationInstanceConnectionProvider a connection...");
            var conn = connectionProvider.GetNewConnection() as SqlConnection;
            _log.Debug("Due_SqlRegistryCurrentApplicationInstanceConnectionProvider provided the requested connection");

            var connStr = string.Empty;
            var server = string.Empty;
            var db = string.Empty;
            var user = string.Empty;
            var password = string.Empty;

            _log.Debug("Try parsing connection string");
            // A string the parser rejects stops the attempt at once, and the exception carries the
            // raw connection string.
            if (!Due_DbUtils.TryParseSqlConnectionString(conn.ConnectionString, out server, out db, out user, out password))
            {
                _log.Error(string.Format("Can not parse connection string: {0}", conn.ConnectionString));
                throw new InvalidOperationException(string.Format("Can not parse connection string: {0}", conn.ConnectionString));
            }
            _log.Debug("Connection string has been parsed");

            _log.Debug(string.Format("Building connnection string for {0} database on server {1}", databaseName, server));
            connStr = Due_DbUtils.GetNewSqlConnectionString(server, databaseName, user, password);
            _log.Debug(string.Format("Connection string has been built: {0}", server));

            _log.Debug("Instantiating Due_SqlConnectionProvider");
            var cp = new Due_SqlConnectionProvider(connStr);
            _log.Debug("Due_SqlConnectionProvider has been instantiated");

            _log.Debug("Checking connection...");
            if (!Due_DbUtils.CheckConnectionSafe(cp.GetNewConnection()))
            {
                _log.Debug("Connection is broken!");
                throw new InvalidOperationException(@"Can not connect to database. Server: " + server);
            }
            _log.Debug("Connection has been checked");

            _log.Debug("Setting connection provider to ConnectionManager");
            // From here on, the script-tracking, version and script-listing queries in this class
            // open their connections through this provider.
            ConnectionManager.SetConnectionProvider(cp);
            _log.Debug("ConnectionManager has been feeded with a connection provider");
        }

        /// <summary>
        /// Testa la connessione ad un database
        /// </summary>
        public bool CanConnectTo(string connStr)
        {
            // Unlike ConnectTo, this only tests the string and leaves ConnectionManager untouched.
            // Any exception, such as one from a malformed connection string, yields false.
            bool canConnect = false;

            try
            {
                var cp = new Due_SqlConnectionProvider(connStr);
                canConnect = Due_DbUtils.CheckConnectionSafe(cp.GetNewConnection());
            }
            catch
            {
                canConnect = false;
            }

            return canConnect;
        }

        /// <summary>
        /// Connette l'applicazione ad un database
        /// </summary>
        /// <param name="connStr">Interconnessione del database da connettere</param>
        public void ConnectTo(string connStr)
        {
            // Follows the same test-then-install order as the registry path: ConnectionManager
            // receives the provider only after the check passes.
            var cp = new Due_SqlConnectionProvider(connStr);
            if (!Due_DbUtils.CheckConnectionSafe(cp.GetNewConnection()))
            {
                // The message shows the DataSource read by SqlConnectionStringBuilder. If the
                // string cannot be parsed, the builder throws its own exception before this one is
                // created.
                throw new InvalidOperationException(@"Can not connect to database. Server: " + new SqlConnectionStringBuilder(connStr).DataSource);
            }

            ConnectionManager.SetConnectionProvider(cp);
        }

        #region Duesc

        /// <summary>
        /// Returns the installed executable's version as a string. Callers in this class pass it to
        /// the Version constructor, which throws unless it is in dotted numeric form.
        /// </summary>
        public string GetCurrentSoftwareVersion()
        {
            return DueInfoManager.GetProductVersion();
        }

        #endregion

        #region Paths

        /// <summary>
        /// The registry is read on the first call, and again on later calls only while it keeps
        /// returning null. A non-null path is cached and serves every later call.
        /// </summary>
        public string GetSoftwareInstallationFolderPath()
        {
            if (_softwareInstallationFolderPath == null)
            {
                _softwareInstallationFolderPath = Due_SettingsUtils.GetNSISValueFromRegistry("DUE", "Install_Directory");
            }
            return _softwareInstallationFolderPath;
        }

        /// <summary>
        /// Places the folder beside the installation folder rather than inside it. Example: the
        /// installation folder C:\Apps\Main gives C:\Apps\Main_Updates. An installation at a drive
        /// root has no parent, so Parent is null and reading FullName throws.
        /// </summary>
        public string GetSoftwareUpdateDownloadFolderPath()
        {
            var instDir = new DirectoryInfo(GetSoftwareInstallationFolderPath());

            return Path.Combine(instDir.Parent.FullName, instDir.Name + "_Updates");
        }

        /// <summary>
        /// Uses the same sibling rule with a _Backups suffix, so C:\Apps\Main gives
        /// C:\Apps\Main_Backups.
        /// </summary>
        public string GetSoftwareBackupFolderPath()
        {
            var instDir = new DirectoryInfo(GetSoftwareInstallationFolderPath());

            return Path.Combine(instDir.Parent.FullName, instDir.Name + "_Backups");
        }

        public string GetSoftwarePrerequisitesDownloadFolderPath()
        {
            return DueInfoManager.PrerequisitesFolderPath;
        }

        #endregion

        #region Db scripts

        /// <summary>
        /// Uses the database type stored on the context. TypeOfDatabaseToUpdate must hold a value
        /// before the call, because Value is read at the end and throws InvalidOperationException
        /// when it is null; the checks before that only write log entries. A missing scripts folder
        /// is likewise only logged, and the result then depends on UpgradeHandler.
        /// </summary>
        public FileInfo[] GetDbScriptsForCurrentSoftwareVersion()
        {
            if (TypeOfDatabaseToUpdate == null)
            {
                _log.Debug("TYPE OF DATABASE TO UPDATE DOES NOT HAVE A VALUE");
            }

            var crrSoftVersion = GetCurrentSoftwareVersion();
            _log.InfoFormat("Getting Db update scripts for current software version : {0}", crrSoftVersion);
            var scriptsFolderPath = UpgradeHandler.GetSpecificSoftwareVersionUpdateScriptsFolderPath(crrSoftVersion);
            _log.InfoFormat("Scripts should be in {0}", scriptsFolderPath);
            _log.Debug(string.Format("Getting {0} SQL scripts for version {1} in folder {2}",
                                                   TypeOfDatabaseToUpdate == null ? "NULL" : TypeOfDatabaseToUpdate.Value.ToString(),
                                                   crrSoftVersion,
                                                   scriptsFolderPath));

            if (!Directory.Exists(scriptsFolderPath))
            {
                _log.Debug("CURRENT VERSION SQL SCRIPTS FOLDER DOES NOT EXIST.");
            }

            return UpgradeHandler.GetDbUpdateScriptsForSpecificSoftwareVersion(crrSoftVersion, TypeOfDatabaseToUpdate.Value);
        }

        /// <summary>
        /// Same lookup as the parameterless overload, but the caller supplies the database type, so
        /// it works while TypeOfDatabaseToUpdate is null.
        /// </summary>
        public FileInfo[] GetDbScriptsForCurrentSoftwareVersion(Due_UpgradeHandler.DbType dbType)
        {
            var crrSoftVersion = GetCurrentSoftwareVersion();
            _log.InfoFormat("Getting Db update scripts for current software version : {0}", crrSoftVersion);
            var scriptsFolderPath = UpgradeHandler.GetSpecificSoftwareVersionUpdateScriptsFolderPath(crrSoftVersion);
            _log.InfoFormat("Scripts should be in {0}", scriptsFolderPath);

            _log.Debug(string.Format("Getting {0} SQL scripts for version {1} in folder {2}",
                                                   dbType.ToString(),
                                                   crrSoftVersion,
                                                   scriptsFolderPath));

            if (!Directory.Exists(scriptsFolderPath))
            {
                _log.Debug("CURRENT VERSION SQL SCRIPTS FOLDER DOES NOT EXIST.");
            }

            return UpgradeHandler.GetDbUpdateScriptsForSpecificSoftwareVersion(crrSoftVersion, dbType);
        }

        /// <summary>
        /// Uses the update version reported by UpgradeHandler instead of the installed executable's
        /// version. Otherwise the steps match the current-version overload, and a missing folder is
        /// only logged.
        /// </summary>
        public FileInfo[] GetDbScriptsForActualUpdateVersion(Due_UpgradeHandler.DbType dbType)
        {
            var actualUpdateVersion = UpgradeHandler.GetActualUpdateVersion();
            _log.InfoFormat("Getting Db update scripts for actual update version : {0}", actualUpdateVersion);
            var scriptsFolderPath = UpgradeHandler.GetSpecificSoftwareVersionUpdateScriptsFolderPath(actualUpdateVersion);
            _log.InfoFormat("Scripts should be in {0}", scriptsFolderPath);

            _log.Debug(string.Format("Getting {0} SQL scripts for version {1} in folder {2}",
                                                   dbType.ToString(),
                                                   actualUpdateVersion,
                                                   scriptsFolderPath));

            if (!Directory.Exists(scriptsFolderPath))
            {
                _log.Debug("ACTUAL UPDATE VERSION SQL SCRIPTS FOLDER DOES NOT EXIST.");
            }

            return UpgradeHandler.GetDbUpdateScriptsForSpecificSoftwareVersion(actualUpdateVersion, dbType);
        }

        /// <summary>
        /// Returns the script file names recorded in the results table, in the same form as the
        /// FileInfo.Name values stored by StartDatabaseUpdateScriptExecution. ConnectionManager
        /// must already have a provider. When the table does not exist, both statements do nothing
        /// and the list comes back empty.
        /// </summary>
        public List<string> GetScriptAlreadyExecuted()
        {
            var idScriptsAlreadyExecuted = new List<string>();

            // Each tracking method opens and disposes its own connection, so the delete and select
            // here and the per-script writes share no transaction.
            using (SqlConnection companyConn = ConnectionManager.GetNewSqlConnection())
            {
                // The state check avoids calling Open on a connection that the manager returns
                // already open.
                if (companyConn.State == ConnectionState.Closed)
                {
                    companyConn.Open();
                }

                ///Pulisco le righe di quelli andati in errore
                using (SqlCommand cmnd = companyConn.CreateCommand())
                {
                    // Removes every row marked as failed before reading, so a script that failed
                    // in an earlier run no longer counts as executed. This delete commits on its
                    // own and stays in effect even if the read below fails.
                    String cmdString;
                    cmdString = " IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') " +
                                    "BEGIN " +
                                     "  DELETE FROM tabEsitiScriptsAggiornamentiDatabase WHERE InErrore = 1 " +
                                    "END";

                    cmnd.CommandType = CommandType.Text;
                    cmnd.CommandText = cmdString;

                    cmnd.ExecuteNonQuery();
                }

                using (SqlCommand cmnd = companyConn.CreateCommand())
                {
                    String cmdString;
                    // The two named utility scripts are left out of the list even after they have
                    // run, so they never count as already executed.
                    cmdString = " IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') " +
                                    "BEGIN " +
                                    "  SELECT NomeFileScript FROM tabEsitiScriptsAggiornamentiDatabase WHERE NomeFileScript NOT IN ('00000000_CommonUtils_CMP__POS_.sql', '99000001_SyncToolCheck_CMP_.sql') " +
                                    "END";

                    cmnd.CommandType = CommandType.Text;
                    cmnd.CommandText = cmdString;

                    using (SqlDataReader dr = cmnd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // A NULL file name comes through the as cast as null and is still
                            // added to the list.
                            string nomeFileScript = dr["NomeFileScript"] as string;
                            idScriptsAlreadyExecuted.Add(nomeFileScript);
                        }
                    }
                }

            }

            return idScriptsAlreadyExecuted;
        }

        /// <summary>
        /// Opens a tracking row for one run of a script, with a NULL end time and an error flag of
        /// 0 marking it as in progress. EndDatabaseUpdateScriptExecution or
        /// ReportUpdateScriptExecutionError later closes the row by matching the file name and the
        /// NULL end time, so this call must come first. If the results table is absent, nothing is
        /// written and no error is raised.
        /// </summary>
        public void StartDatabaseUpdateScriptExecution(FileInfo file)
        {
            string percorsoFileScript = file.FullName;
            string nomeFileScript = file.Name;

            using (SqlConnection companyConn = ConnectionManager.GetNewSqlConnection())
            {
                if (companyConn.State == ConnectionState.Closed)
                {
                    companyConn.Open();
                }

                using (SqlCommand cmnd = companyConn.CreateCommand())
                {
                    String cmdString;
                    cmdString = " IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') " +
                                    "BEGIN " +
                                    "  INSERT INTO tabEsitiScriptsAggiornamentiDatabase (NomeFileScript, PercorsoFileScript, DataInizioEsecuzione, DataFineEsecuzione, InErrore, DescrizioneErrore) " +
                                    "      VALUES (@NomeFileScript, @PercorsoFileScript, GETDATE(), NULL, 0, NULL) " +
                                    "END";

                    cmnd.CommandType = CommandType.Text;
                    cmnd.CommandText = cmdString;
                    cmnd.Parameters.AddWithValue("@PercorsoFileScript", percorsoFileScript);
                    cmnd.Parameters.AddWithValue("@NomeFileScript", nomeFileScript);

                    cmnd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Closes the open row for the script as failed: it sets the end time, sets the error flag
        /// to 1 and stores the message. Matching is by file name alone, not by path, and every
        /// still-open row with that name is updated. Rows marked here are deleted by the next
        /// GetScriptAlreadyExecuted call.
        /// </summary>
        public void ReportUpdateScriptExecutionError(FileInfo file, string error)
        {
            string nomeFileScript = file.Name;

            using (var companyConn = ConnectionManager.GetNewSqlConnection())
            {
                if (companyConn.State == ConnectionState.Closed)
                {
                    companyConn.Open();
                }

                using (var cmnd = companyConn.CreateCommand())
                {
                    String cmdString;
                    cmdString = " IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') " +
                                    "BEGIN " +
                                    "  UPDATE tabEsitiScriptsAggiornamentiDatabase " +
                                    "     SET DataFineEsecuzione = GETDATE() " +
                                    "      ,InErrore = 1 " +
                                    "      ,DescrizioneErrore = @DescrizioneErrore " +
                                    "  WHERE NomeFileScript = @NomeFileScript " +
                                    "    AND DataFineEsecuzione IS NULL " +
                                    "END";

                    cmnd.CommandType = CommandType.Text;
                    cmnd.CommandText = cmdString;
                    cmnd.Parameters.AddWithValue("@NomeFileScript", nomeFileScript);
                    cmnd.Parameters.AddWithValue("@DescrizioneErrore", error);

                    cmnd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Closes the open row for the script as successful by setting only the end time, which
        /// leaves the error flag at 0. If no open row exists, for example because the start call
        /// was skipped or the table is missing, the update matches nothing.
        /// </summary>
        public void EndDatabaseUpdateScriptExecution(FileInfo file)
        {
            string nomeFileScript = file.Name;

            using (var companyConn = ConnectionManager.GetNewSqlConnection())
            {
                if (companyConn.State == ConnectionState.Closed)
                {
                    companyConn.Open();
                }

                using (var cmnd = companyConn.CreateCommand())
                {
                    String cmdString;
                    cmdString = " IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') " +
                                    "BEGIN " +
                                    "  UPDATE tabEsitiScriptsAggiornamentiDatabase " +
                                    "     SET DataFineEsecuzione = GETDATE() " +
                                    "  WHERE NomeFileScript = @NomeFileScript " +
                                    "    AND DataFineEsecuzione IS NULL " +
                                    "END";

                    cmnd.CommandType = CommandType.Text;
                    cmnd.CommandText = cmdString;
                    cmnd.Parameters.AddWithValue("@NomeFileScript", nomeFileScript);

                    cmnd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Asks UpgradeHandler for the version's update folder path, which is a different call from
        /// the scripts folder path used by the GetDbScripts methods.
        /// </summary>
        public string GetDbScriptsFolderForCurrentSoftwareVersion()
        {
            return UpgradeHandler.GetSpecificSoftwareVersionUpdateFolderPath(GetCurrentSoftwareVersion());
        }

        /// <summary>
        /// Reads the version recorded for this product's executable name in the components table.
        /// It returns null when the table is missing, when no row matches, or when the value is
        /// empty. A value that is not in dotted numeric form makes the Version constructor throw.
        /// </summary>
        public Version GetDatabaseVersion()
        {
            Version ret = null;

            using (var companyConn = ConnectionManager.GetNewSqlConnection())
            {
                if (companyConn.State == ConnectionState.Closed)
                {
                    companyConn.Open();
                }

                using (var cmnd = companyConn.CreateCommand())
                {
                    String cmdString;
                    cmdString = "IF EXISTS( " +
                                    "SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = 'due_utils' AND TABLE_NAME = 'ComponentsVersions' " +
                                ") " +
                                "BEGIN SELECT Version FROM due_utils.ComponentsVersions WHERE ComponentName = @ComponentName; END";

                    cmnd.CommandType = CommandType.Text;
                    cmnd.CommandText = cmdString;
                    cmnd.Parameters.AddWithValue("@ComponentName", DueInfoManager.ProductExecutableName);

                    // ExecuteScalar returns null when there is no result set, as when the table is
                    // missing, or when no row matches. A non-string value also becomes null
                    // through the as cast.
                    string dbVersion = cmnd.ExecuteScalar() as string;

                    if (dbVersion.HasContent())
                    {
                        ret = new Version(dbVersion);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Decides whether every update script must run instead of only the new ones. Example: no
        /// recorded database version gives true. A product version of 16.x gives false whatever the
        /// database holds. Product 15.3 over database 14.9 gives true because the major numbers
        /// differ, while product 15.3 over database 15.1 gives false.
        /// </summary>
        public bool ShouldExecuteAllScriptsForUpdate()
        {
            var currentDatabaseVersion = GetDatabaseVersion();
            _log.Debug(string.Format("Detected currentDatabaseVersion: {0}", 
                                        currentDatabaseVersion == null 
                                        ? "NULL" 
                                        : currentDatabaseVersion.ToString()));

            if (currentDatabaseVersion == null) // non c'è la versione quindi è vecchio
            {
                return true;
            }

            var updateVersion = new Version(DueInfoManager.GetProductVersion());

            // Any product major version of 16 or higher skips the major-number comparison below
            // and returns false.
            if (updateVersion.Major > 15)
            {
                _log.Debug("updateVersion.Major >= 15 --> TRUE");
                return false;
            }
            _log.Debug("updateVersion.Major >= 15 --> FALSE");

            return currentDatabaseVersion.Major != updateVersion.Major;
        }

        /// <summary>
        /// Applies the same rule as ShouldExecuteAllScriptsForUpdate. It reads the database version
        /// through ConnectionManager and the product version from the info manager.
        /// </summary>
        public bool ShouldExecuteAllScriptsForSimulation()
        {
            var currentDatabaseVersion = GetDatabaseVersion();
            _log.Debug(string.Format("Detected currentDatabaseVersion: {0}", 
                                        currentDatabaseVersion == null 
                                        ? "NULL" 
                                        : currentDatabaseVersion.ToString()));

            if (currentDatabaseVersion == null) // non c'è la versione quindi è vecchio
            {
                return true;
            }

            var updateVersion = new Version(DueInfoManager.GetProductVersion());

            if (updateVersion.Major > 15)
            {
                _log.Debug("updateVersion.Major >= 15 --> TRUE");
                return false;
            }
            _log.Debug("updateVersion.Major >= 15 --> FALSE");

            return currentDatabaseVersion.Major != updateVersion.Major;
        }

        /// <summary>
        /// Feb. 2013
        /// Attualmente nel DB aziendale non è presente alcuna informazione
        /// circa la versione installata, per cui non è possiblie sapere
        /// se è possibile eseguire l'aggiornamento incrementale.
        /// Per adesso è meglio controllare la versione del software.
        /// </summary>
        /// <returns></returns>
        public bool CanUseIncrementalUpdate()
        {
            var softwareVersion = new Version(GetCurrentSoftwareVersion());

            return
                (softwareVersion.Major == 13 && (softwareVersion.Minor == 2 && softwareVersion.Revision >= 709 || softwareVersion.Minor > 2))
                ||
                (softwareVersion.Major == 14 && (softwareVersion.Minor == 0 && softwareVersion.Revision >= 321 || softwareVersion.Minor > 0))
                ||
                softwareVersion.Major > 14;
        }

        public bool HasChangedExeName()
        {
            // An ordinal, case-sensitive comparison against one fixed executable file name, so a
            // name that differs only in letter case returns false.
            return "selvario.main.exe".Equals(DueInfoManager.ProductExecutableName);
        }

        #region Alert monitoraggio db

        /// <summary>
        /// Opens its own connection from registry settings instead of using ConnectionManager. It
        /// then drops and recreates a helper stored procedure in that database and runs it. The
        /// procedure returns, for every database on the server, the files that have a size cap and
        /// are within 10 percent of it, with sizes in MB. The login therefore needs rights to
        /// create procedures and to read every database's file list.
        /// </summary>
        public List<OutOfSpaceDB> AlertDBOutOfSpace()
        {
            List<OutOfSpaceDB> ret = new List<OutOfSpaceDB>();

            var cm = Due_ManagersPool.GetManager<Due_CryptographyManager>();

            // Connection details come from the configuration registry: the server, the database
            // from the AziendaPredefinitaPuntoCassa setting, and the user name and password.
            string server = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "server");
            string db = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "AziendaPredefinitaPuntoCassa");
            string user = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "username");
            string password = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "password");

            //Controllo che la password non sia in chiaro
            if (password != "<DEFAULT_SUPPORT_PASSWORD>" && password.HasContent())
            {
                // The stored password is decrypted unless it is empty or equal to one fixed value,
                // which is then used as stored. Every settings method below applies the same rule.
                password = global::Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(password, "<XOR_KEY>");
            }

            var dbConnectionString = Due_DbUtils.GetNewSqlConnection(server, db, user, password);

            using (dbConnectionString)
            {
                // Any failure to open is replaced by NoConnectionException and the original
                // exception is dropped, so callers can tell connection problems apart from query
                // errors.
                try
                {
                    if (dbConnectionString.State == ConnectionState.Closed)
                    {
                        dbConnectionString.Open();
                    }
                }
                catch (Exception)
                {
                    throw new NoConnectionException();
                }

                using (var cmd = dbConnectionString.CreateCommand())
                {
                    // The drop runs as its own batch before the create, because CREATE PROCEDURE
                    // must be the first statement in a batch. Each call therefore replaces any
                    // earlier definition.
                    string query = @"   IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[usp_get_db_files_near_maxsize]') AND type in (N'P', N'PC'))
                                            DROP PROCEDURE [dbo].[usp_get_db_files_near_maxsize]
                                        ";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    cmd.ExecuteNonQuery();
                }

                using (var cmd = dbConnectionString.CreateCommand())
                {
                    // Sizes in sysfiles are counted in 8 KB pages, so pages times 8 divided by
                    // 1024 gives MB. Example: a size of 1200 pages and a maxsize of 1280 pages
                    // become 9 and 10 MB after rounding. The gap of 80 pages is below 0.01 times
                    // 10.0 times 1280, which is 128, so the file is listed with 1 MB left. A
                    // maxsize of -1 marks unlimited growth and is skipped.
                    string query = @"CREATE PROCEDURE [dbo].[usp_get_db_files_near_maxsize] (@nearMaxSizePct DECIMAL (5,1) = 10.0)
                                        AS
                                        BEGIN
                                            SET NOCOUNT ON

                                        CREATE TABLE ##ALL_DB_Files (
                                            dbname SYSNAME,
                                            fileid smallint,
                                            groupid smallint,
                                            [size] INT NOT NULL,
                                            [maxsize] INT NOT NULL,
                                            growth INT NOT NULL,
                                            status INT,
                                            perf INT,
                                            [name] SYSNAME NOT NULL,
                                            [filename] NVARCHAR(260) NOT NULL)

                                        -- loop over all databases and collect the information from sysfiles
                                        -- to the ALL_DB_Files tables using the sp_MsForEachDB system procedure
                                        EXEC sp_MsForEachDB
                                        @command1='use [$];Insert into ##ALL_DB_Files select db_name(), * from sysfiles',
                                        @replacechar = '$'

                                        -- output the results
                                        SELECT 
                                            [dbname] AS DatabaseName,
                                            [name] AS dbFileLogicalName,
                                            [filename] AS dbFilePhysicalFilePath,
                                            ROUND(size * CONVERT(FLOAT,8) / 1024,0) AS ActualSizeMB,
                                            ROUND(maxsize * CONVERT(FLOAT,8) / 1024,0) AS MaxRestrictedSizeMB,
                                            ROUND(maxsize * CONVERT(FLOAT,8) / 1024,0) - ROUND(size * CONVERT(FLOAT,8) / 1024,0) AS SpaceLeftMB
                                        FROM ##ALL_DB_Files
                                        WHERE maxsize > -1 AND -- skip db files that have no max size 
                                        ([maxsize] - [size]) * 1.0 < 0.01 * @nearMaxSizePct * [maxsize] -- find db files within percentage
                                        ORDER BY 6

                                        DROP TABLE ##ALL_DB_Files

                                        SET NOCOUNT OFF
                                        END
                                        ";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    cmd.ExecuteNonQuery();
                }

                using (var cmd = dbConnectionString.CreateCommand())
                {
                    cmd.CommandText = @"usp_get_db_files_near_maxsize";
                    cmd.CommandType = CommandType.StoredProcedure;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            OutOfSpaceDB file = new OutOfSpaceDB();

                            // Each column is copied only when it is not NULL, so missing values
                            // keep the defaults of OutOfSpaceDB. The aliases differ from these
                            // names in letter case, and SqlDataReader's name lookup falls back to
                            // a case-insensitive match. The size columns arrive as SQL float,
                            // which the reader returns as double, so the casts match.
                            object dbName = reader["DatabaseName"];
                            if(dbName != DBNull.Value)
                                file.DatabaseName = (string)dbName;

                            object dbLogicalName = reader["DbFileLogicalName"];
                            if (dbLogicalName != DBNull.Value)
                                file.DbFileLogicalName = (string)dbLogicalName;

                            object dbPhysicalPath = reader["DbFilePhysicalFilePath"];
                            if (dbPhysicalPath != DBNull.Value)
                                file.DbFilePhysicalPath = (string)dbPhysicalPath;

                            object actualMB = reader["ActualSizeMB"];
                            if (actualMB != DBNull.Value)
                                file.ActualSizeMB = (double)actualMB;

                            object maxRestrictedSizeMB = reader["MaxRestrictedSizeMB"];
                            if (maxRestrictedSizeMB != DBNull.Value)
                                file.MaxRestrictedSizeMB = (double)maxRestrictedSizeMB;

                            object spaceLeftMB = reader["SpaceLeftMB"];
                            if (spaceLeftMB != DBNull.Value)
                                file.SpaceLeftMB = (double)spaceLeftMB;

                            ret.Add(file);
                        }
                    }
                }
            }

            return ret;
        }

        #endregion

        #endregion

        #region Get settings

        /// <summary>
        /// Opens its own registry-based connection and deletes the components-table row named
        /// 'assistenza.exe'. It then returns the Valore stored under the same name in the settings
        /// table, or null when no row exists. The delete commits before the read, so a call whose
        /// read fails has already removed that row.
        /// </summary>
        public string GetNomeSoftwareAssistenza()
        {
            var cm = Due_ManagersPool.GetManager<Due_CryptographyManager>();

            string server = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "server");
            string db = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "AziendaPredefinitaPuntoCassa");
            string user = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "username");
            string password = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "password");


            //Controllo che la password non sia in chiaro
            if (password != "<DEFAULT_SUPPORT_PASSWORD>" && password.HasContent())
            {
                password = global::Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(password, "<XOR_KEY>");
            }

            var dbConnectionString = Due_DbUtils.GetNewSqlConnection(server, db, user, password);

            using (dbConnectionString)
            {
                try
                {
                    if (dbConnectionString.State == ConnectionState.Closed)
                    {
                        dbConnectionString.Open();
                    }
                }
                catch (Exception)
                {
                    throw new NoConnectionException();
                }

                using (var cmd = dbConnectionString.CreateCommand())
                {
                    string query = @"DELETE FROM due_utils.ComponentsVersions WHERE ComponentName = 'assistenza.exe'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    cmd.ExecuteNonQuery();
                }

                using (var cmd = dbConnectionString.CreateCommand())
                {
                    string query = @"SELECT Valore FROM tabImpostazioni WHERE Descrizione = 'assistenza.exe'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    // ExecuteScalar gives the first column of the first row, so several matching
                    // rows yield only one value. No row, or a non-string value, yields null.
                    string nome = cmd.ExecuteScalar() as string;


                    return nome;
                }
            }
        }

        /// <summary>
        /// Follows the same steps as GetNomeSoftwareAssistenza for the FatturaElettronica name: the
        /// components row is deleted first, then the settings value is returned, or null when there
        /// is none.
        /// </summary>
        public string GetNomeFilesFE()
        {
            var cm = Due_ManagersPool.GetManager<Due_CryptographyManager>();

            string server = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "server");
            string db = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "AziendaPredefinitaPuntoCassa");
            string user = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "username");
            string password = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "password");


            //Controllo che la password non sia in chiaro
            if (password != "<DEFAULT_SUPPORT_PASSWORD>" && password.HasContent())
            {
                password = global::Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(password, "<XOR_KEY>");
            }

            var dbConnectionString = Due_DbUtils.GetNewSqlConnection(server, db, user, password);

            using (dbConnectionString)
            {
                try
                {
                    if (dbConnectionString.State == ConnectionState.Closed)
                    {
                        dbConnectionString.Open();
                    }
                }
                catch (Exception)
                {
                    throw new NoConnectionException();
                }

                using (var cmd = dbConnectionString.CreateCommand())
                {
                    string query = @"DELETE FROM due_utils.ComponentsVersions WHERE ComponentName = 'FatturaElettronica'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    cmd.ExecuteNonQuery();
                }

                using (var cmd = dbConnectionString.CreateCommand())
                {
                    string query = @"SELECT Valore FROM tabImpostazioni WHERE Descrizione = 'FatturaElettronica'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    string nome = cmd.ExecuteScalar() as string;


                    return nome;
                }
            }
        }

        /// <summary>
        /// Same pattern as GetNomeSoftwareAssistenza, but for the selvarioNews component and
        /// setting.
        /// </summary>
        public string GetNomeFiles2bitNews()
        {
            var cm = Due_ManagersPool.GetManager<Due_CryptographyManager>();

            string server = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "server");
            string db = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "AziendaPredefinitaPuntoCassa");
            string user = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "username");
            string password = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "password");


            //Controllo che la password non sia in chiaro
            if (password != "<DEFAULT_SUPPORT_PASSWORD>" && password.HasContent())
            {
                password = global::Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(password, "<XOR_KEY>");
            }

            var dbConnectionString = Due_DbUtils.GetNewSqlConnection(server, db, user, password);

            using (dbConnectionString)
            {
                try
                {
                    if (dbConnectionString.State == ConnectionState.Closed)
                    {
                        dbConnectionString.Open();
                    }
                }
                catch (Exception)
                {
                    throw new NoConnectionException();
                }

                using (var cmd = dbConnectionString.CreateCommand())
                {
                    string query = @"DELETE FROM due_utils.ComponentsVersions WHERE ComponentName = 'selvarioNews'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    cmd.ExecuteNonQuery();
                }

                using (var cmd = dbConnectionString.CreateCommand())
                {
                    string query = @"SELECT Valore FROM tabImpostazioni WHERE Descrizione = 'selvarioNews'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    string nome = cmd.ExecuteScalar() as string;


                    return nome;
                }
            }
        }

        #endregion

        #region Insert settings

        /// <summary>
        /// Upserts the selvarioNews row in tabImpostazioni. A null or empty name is ignored. Open
        /// failures propagate here, unlike in the Get methods. The count, the ID request and the
        /// write run as separate commands with no transaction.
        /// </summary>
        public void InserisciFile2bitNews(string nome)
        {
            if(string.IsNullOrEmpty(nome))
                return;

            var cm = Due_ManagersPool.GetManager<Due_CryptographyManager>();

            string server = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "server");
            string db = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "AziendaPredefinitaPuntoCassa");
            string user = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "username");
            string password = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "password");


            //Controllo che la password non sia in chiaro
            if (password != "<DEFAULT_SUPPORT_PASSWORD>" && password.HasContent())
            {
                password = global::Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(password, "<XOR_KEY>");
            }

            var dbConnectionString = Due_DbUtils.GetNewSqlConnection(server, db, user, password);

            int? countRows = null;
            string query = null;

            using (var connection = dbConnectionString)
            {
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                }

                using (var cmd = connection.CreateCommand())
                {
                    query = @"SELECT count(*) FROM tabImpostazioni WHERE Descrizione = 'selvarioNews'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    // COUNT(*) comes back as a boxed int, so the as cast gives its value. Any
                    // other type would give null and lead to the INSERT branch.
                    countRows = cmd.ExecuteScalar() as int?;
                }

                int? id = null;

                // A new ID is requested from dbo.GetNewId even when the row already exists and the
                // UPDATE below does not use it.
                using (var comando = connection.CreateCommand())
                {
                    query = @"dbo.GetNewId";

                    comando.CommandType = CommandType.StoredProcedure;
                    comando.CommandText = query;
                    comando.Parameters.Add("@schemaName", SqlDbType.NVarChar, 255);
                    comando.Parameters.Add("@tableName", SqlDbType.NVarChar, 255);
                    comando.Parameters.Add("@columnName", SqlDbType.NVarChar, 255);
                    comando.Parameters.Add("@checkConflictOnSourceTable", SqlDbType.Bit);
                    comando.Parameters.Add("@newId", SqlDbType.Int).Direction = ParameterDirection.Output;

                    comando.Parameters["@schemaName"].Value = "dbo";
                    comando.Parameters["@tableName"].Value = "tabImpostazioni";
                    comando.Parameters["@columnName"].Value = "idImpostazione";
                    comando.Parameters["@checkConflictOnSourceTable"].Value = true;

                    comando.ExecuteNonQuery();

                    // The output parameter is read only after ExecuteNonQuery has returned,
                    // because output parameters are filled when the command completes.
                    id = Convert.ToInt32(comando.Parameters["@newId"].Value);
                }                

                using (SqlCommand cmnd = connection.CreateCommand())
                {
                    // Example: with one existing row the count is 1 and the UPDATE rewrites Valore
                    // on every row with that description. With no row the count is 0, and an
                    // INSERT adds one row using the new ID.
                    if (countRows.HasValue && countRows > 0)
                    {
                        query = "UPDATE tabImpostazioni SET Valore = @version WHERE Descrizione = 'selvarioNews'";
                    }
                    else
                    {                        
                        query = "INSERT into tabImpostazioni (idImpostazione, Valore, Descrizione) VALUES (@newid, @version, 'selvarioNews')";
                    }

                    // @newid is added for both statements. The UPDATE text does not reference it,
                    // and SQL Server accepts the unused parameter.
                    cmnd.Parameters.AddWithValue("@version", nome);
                    cmnd.Parameters.AddWithValue("@newid", id);

                    cmnd.CommandType = CommandType.Text;
                    cmnd.CommandText = query;

                    cmnd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Performs the same upsert as the method above, but for the FatturaElettronica
        /// description. Empty input is ignored, open errors propagate, and the count, the ID
        /// request and the write run as separate commands with no transaction.
        /// </summary>
        public void InserisciFilesFE(string nome)
        {
            if (string.IsNullOrEmpty(nome))
                return;

            var cm = Due_ManagersPool.GetManager<Due_CryptographyManager>();

            string server = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "server");
            string db = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "AziendaPredefinitaPuntoCassa");
            string user = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "username");
            string password = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "password");


            //Controllo che la password non sia in chiaro
            if (password != "<DEFAULT_SUPPORT_PASSWORD>" && password.HasContent())
            {
                password = global::Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(password, "<XOR_KEY>");
            }

            var dbConnectionString = Due_DbUtils.GetNewSqlConnection(server, db, user, password);

            int? countRows = null;
            string query = null;

            using (var connection = dbConnectionString)
            {
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                }

                using (var cmd = connection.CreateCommand())
                {
                    query = @"SELECT count(*) FROM tabImpostazioni WHERE Descrizione = 'FatturaElettronica'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    countRows = cmd.ExecuteScalar() as int?;
                }

                int? id = null;

                using (var comando = connection.CreateCommand())
                {
                    query = @"dbo.GetNewId";

                    comando.CommandType = CommandType.StoredProcedure;
                    comando.CommandText = query;
                    comando.Parameters.Add("@schemaName", SqlDbType.NVarChar, 255);
                    comando.Parameters.Add("@tableName", SqlDbType.NVarChar, 255);
                    comando.Parameters.Add("@columnName", SqlDbType.NVarChar, 255);
                    comando.Parameters.Add("@checkConflictOnSourceTable", SqlDbType.Bit);
                    comando.Parameters.Add("@newId", SqlDbType.Int).Direction = ParameterDirection.Output;

                    comando.Parameters["@schemaName"].Value = "dbo";
                    comando.Parameters["@tableName"].Value = "tabImpostazioni";
                    comando.Parameters["@columnName"].Value = "idImpostazione";
                    comando.Parameters["@checkConflictOnSourceTable"].Value = true;

                    comando.ExecuteNonQuery();

                    id = Convert.ToInt32(comando.Parameters["@newId"].Value);
                }

                using (SqlCommand cmnd = connection.CreateCommand())
                {
                    if (countRows.HasValue && countRows > 0)
                    {
                        query = "UPDATE tabImpostazioni SET Valore = @version WHERE Descrizione = 'FatturaElettronica'";
                    }
                    else
                    {
                        query = "INSERT into tabImpostazioni (idImpostazione, Valore, Descrizione) VALUES (@newid, @version, 'FatturaElettronica')";
                    }

                    cmnd.Parameters.AddWithValue("@version", nome);
                    cmnd.Parameters.AddWithValue("@newid", id);

                    cmnd.CommandType = CommandType.Text;
                    cmnd.CommandText = query;

                    cmnd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Performs the same upsert for the 'assistenza.exe' description, with the same early
        /// return on empty input and no transaction around its three commands.
        /// </summary>
        public void InserisciNomeSoftwareAssistenza(string nome)
        {
            if(string.IsNullOrEmpty(nome))
                return;

            var cm = Due_ManagersPool.GetManager<Due_CryptographyManager>();

            string server = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "server");
            string db = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "AziendaPredefinitaPuntoCassa");
            string user = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "username");
            string password = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "password");


            //Controllo che la password non sia in chiaro
            if (password != "<DEFAULT_SUPPORT_PASSWORD>" && password.HasContent())
            {
                password = global::Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(password, "<XOR_KEY>");
            }

            var dbConnectionString = Due_DbUtils.GetNewSqlConnection(server, db, user, password);

            int? countRows = null;
            string query = null;

            using (var connection = dbConnectionString)
            {
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                }

                using (var cmd = connection.CreateCommand())
                {
                    query = @"SELECT count(*) FROM tabImpostazioni WHERE Descrizione = 'assistenza.exe'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    countRows = cmd.ExecuteScalar() as int?;
                }

                int? id = null;

                using (var comando = connection.CreateCommand())
                {
                    query = @"dbo.GetNewId";

                    comando.CommandType = CommandType.StoredProcedure;
                    comando.CommandText = query;
                    comando.Parameters.Add("@schemaName", SqlDbType.NVarChar, 255);
                    comando.Parameters.Add("@tableName", SqlDbType.NVarChar, 255);
                    comando.Parameters.Add("@columnName", SqlDbType.NVarChar, 255);
                    comando.Parameters.Add("@checkConflictOnSourceTable", SqlDbType.Bit);
                    comando.Parameters.Add("@newId", SqlDbType.Int).Direction = ParameterDirection.Output;

                    comando.Parameters["@schemaName"].Value = "dbo";
                    comando.Parameters["@tableName"].Value = "tabImpostazioni";
                    comando.Parameters["@columnName"].Value = "idImpostazione";
                    comando.Parameters["@checkConflictOnSourceTable"].Value = true;

                    comando.ExecuteNonQuery();

                    id = Convert.ToInt32(comando.Parameters["@newId"].Value);
                }

                using (SqlCommand cmnd = connection.CreateCommand())
                {
                    if (countRows.HasValue && countRows > 0)
                    {
                        query = "UPDATE tabImpostazioni SET Valore = @version WHERE Descrizione = 'assistenza.exe'";
                    }
                    else
                    {
                        query = "INSERT into tabImpostazioni (idImpostazione, Valore, Descrizione) VALUES (@newid, @version, 'assistenza.exe')";
                    }

                    cmnd.Parameters.AddWithValue("@version", nome);
                    cmnd.Parameters.AddWithValue("@newid", id);

                    cmnd.CommandType = CommandType.Text;
                    cmnd.CommandText = query;

                    cmnd.ExecuteNonQuery();
                }
            }
        }

        #endregion

        #region Do stuffs

        /// <summary>
        /// These callback slots are settable delegate properties, not events, so any holder of the
        /// context can replace or clear them. Nothing in this class invokes them, and each stays
        /// null until assigned.
        /// </summary>
        public EventHandler<Due_MessageEventArgs> Info { get; set; }

        public EventHandler<Due_ErrorMessageEventArgs> Error { get; set; }

        public EventHandler<Due_MessageEventArgs> Warning { get; set; }

        public EventHandler<Due.Events.Due_UserActionEventArgs<bool>> UserActionRequested { get; set; }

        public EventHandler<Due_MessageEventArgs> NewMultiStepAction { get; set; }

        public EventHandler<Due_MessageEventArgs> ReportProgress { get; set; }

        public EventHandler<Due_EventArgs> MultiStepActionCompletion { get; set; }
        public EventHandler<Due_AI_StepEventArgs> StepStarted { get; set; }
        public EventHandler<Due_AI_StepEventArgs> StepCompleted { get; set; }
        public EventHandler<Due_AI_ProgressChangedEventArgs> ActiveStepProgressChanged { get; set; }

        public EventHandler<Due_FileSelectionRequestedEventArgs> FileSelectionRequested { get; set; }

        #endregion

        /// <summary>
        /// One static logger shared by all instances and used by the connection, script-lookup and
        /// version methods.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_Context));
    }
}
