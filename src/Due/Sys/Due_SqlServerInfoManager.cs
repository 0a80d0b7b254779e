/*
 * Finds running SQL Server instances and answers questions about where they run and which version
 * they are. The constructor calls Refresh, which tries up to three candidates: the server and POS
 * connection providers passed in, whose connection strings are parsed into SQLServerInstance
 * objects, and a fixed default instance. Each candidate that accepts a connection is stored in its
 * own property and added to AvailableInstances. The query methods filter that list to instances on
 * this PC and test their versions. GetInstanceForDemoInstallation picks one instance, falling back
 * to SQLServerInexistentInstance, whose methods return false or empty values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using log4net;
using Due.Net;
using Due.Utils;
using Due.Data;
using Due.Events;
using System.Data.Sql;
using System.Data.OleDb;

namespace Due.Sys
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Due_SqlServerInfoManager : Due_BaseManager
    {
        #region Log4Net

        static readonly ILog _log = LogManager.GetLogger(typeof(Due_SqlServerInfoManager));

        #endregion

        #region Classes

        /// <summary>
        /// Shared by a reachable instance and by the object used when none is found, so the result
        /// of GetInstanceForDemoInstallation needs no null check.
        /// </summary>
        public interface ISQLServerInstance
        {
            string BuildConnectionString();
            bool IsRunning();
            bool IsInstalled();
            bool IsHostedOnThisPc();
            string GetVersion();
            string GetEdition();
            Due_SqlServerInfo GetInfo();
            bool IsAtLeastSqlServer2005();
            bool IsAtLeastSqlServer2008R2();
            bool IsSqlServer2005();
            bool IsSqlServer2008R2();
        }

        /// <summary>
        /// Describes one instance by server name, credentials and database. Every query opens a
        /// fresh connection from these values, so each call can block while connecting.
        /// </summary>
        public class SQLServerInstance : ISQLServerInstance
        {
            private static string DEFAULT_DATABASE_NAME = "master";
            
            string _serverName;
            string _userName;
            string _password;
            string _databaseName;

            /// <summary>
            /// Without a database name, the instance connects to master.
            /// </summary>
            public SQLServerInstance(string serverName, string userName, string password):
                this(serverName, userName, password, DEFAULT_DATABASE_NAME)
            {
            }

            public SQLServerInstance(string serverName, string userName, string password, string databaseName)
            {
                _serverName = serverName;
                _userName = userName;
                _password = password;
                _databaseName = databaseName;
            }
            public string BuildConnectionString()
            {
                // Uses SQL Server authentication with the stored values, e.g. server "host\inst"
                // and database master give "Server=host\inst;Database=master;User
                // Id=...;Password=...;".
                return string.Format("Server={0};Database={1};User Id={2};Password={3};", _serverName, _databaseName, _userName, _password);
            }
            public bool IsRunning()
            {
                bool isRunning = false;

                try
                {
                    // A successful Open alone counts as running. Any failure, such as bad
                    // credentials or an unreachable host, is logged and gives false.
                    using (SqlConnection cn = new SqlConnection(BuildConnectionString()))
                    {
                        cn.Open();
                        isRunning = true;
                    }
                }
                catch (Exception exc)
                {
                    _log.Error(exc);
                }

                return isRunning;
            }
            public bool IsInstalled()
            {
                // A reachable instance counts as installed. Otherwise, the SQL Server enumeration
                // of visible data sources is scanned for a server whose name is this PC. Only the
                // server name is matched; the instance name goes only to the log.
                bool isInstalled = IsRunning();

                if (!isInstalled)
                {
                    SqlDataSourceEnumerator.Instance.GetDataSources();
                    DataTable data = SqlDataSourceEnumerator.Instance.GetDataSources();

                    using (data)
                    {
                        int idx = 0;
                        // Stops at the first row naming this PC, and logs each row it reads
                        // together with its index.
                        for (; idx < data.Rows.Count && !isInstalled; idx++)
                        {
                            string serverName = data.Rows[idx]["ServerName"] as string;
                            string instanceName = data.Rows[idx]["InstanceName"] as string;
                            
                            isInstalled = serverName.IsCurrentPc();
                            
                            _log.Info(string.Format("{2} - Server: '{0}' Instance: '{1}'", serverName, instanceName, idx));
                        }
                    }
                }

                return isInstalled;
            }
            /// <summary>
            /// Only the host part before the backslash of "host\instance" or the comma of "host,port"
            /// is compared with this PC.
            /// </summary>
            public bool IsHostedOnThisPc()
            {
                string remoteServerName;

                // A backslash takes precedence over a comma, e.g. "host\inst,1433" splits on the
                // backslash and still yields "host", while "host,1433" splits on the comma.
                if (!_serverName.Contains("\\"))
                {
                    remoteServerName = _serverName.Split(',')[0];
                }
                else
                {
                    remoteServerName = _serverName.Split('\\')[0];
                }

                return remoteServerName.IsCurrentPc();
            }
            public string GetVersion()
            {
                // Stays null when the connection or query fails. Otherwise it holds the version
                // text, e.g. "10.50.1600.1".
                string version = null;
                try
                {
                    using (SqlConnection cn = new SqlConnection(BuildConnectionString()))
                    {
                        cn.Open();
                        
                        using (SqlCommand cmd = cn.CreateCommand())
                        {
                            cmd.CommandType = CommandType.Text;
                            cmd.CommandText = string.Format("SELECT SERVERPROPERTY('productversion') AS Version");

                            version = cmd.ExecuteScalar() as string;
                        }
                    }
                }
                catch (Exception exc)
                {
                    _log.Error(exc);
                }
                return version;
            }

            public string GetEdition()
            {
                // Starts empty, so a failed connection returns an empty string here where
                // GetVersion returns null.
                string edition = string.Empty;
                try
                {
                    using (SqlConnection cn = new SqlConnection(BuildConnectionString()))
                    {
                        cn.Open();

                        using (SqlCommand cmd = cn.CreateCommand())
                        {
                            cmd.CommandType = CommandType.Text;
                            cmd.CommandText = string.Format("SELECT SERVERPROPERTY('edition') AS Edition");

                            edition = cmd.ExecuteScalar() as string;
                        }
                    }
                }
                catch (Exception exc)
                {
                    _log.Error(exc);
                }
                return edition;
            }
            
            public Due_SqlServerInfo GetInfo()
            {
                // Version and edition are queried only when IsInstalled is true; otherwise both
                // stay null.
                Due_SqlServerInfo sqlServerInfo = new Due_SqlServerInfo();
                sqlServerInfo.IsInstalled = this.IsInstalled();
                sqlServerInfo.Version = null;
                sqlServerInfo.Edition = null;
                
                if (sqlServerInfo.IsInstalled)
                {
                    sqlServerInfo.Version = this.GetVersion();
                    sqlServerInfo.Edition = this.GetEdition();
                }

                return sqlServerInfo;
            }

            public bool IsAtLeastSqlServer2005()
            {
                // A null or unparsable version string makes the Version constructor throw. For
                // "9.00.1399.06", Major is 9, Minor 0 and Build 1399.
                Version version = new Version(GetVersion());
                
                if (version == null)
                {
                    throw new InvalidOperationException("Impossibile determinare la versione di SQL Server");
                }

                
                // Version 9.0 needs build 1399 or later, e.g. "9.00.1399" passes and "9.00.1187"
                // fails. A 9.x with a nonzero minor or any higher major passes, and 8.x fails.
                if (version.Major >= 9)
                {
                    if (version.Major == 9 && version.Minor == 0)
                    {
                        return version.Build >= 1399;
                    }
                    return true;
                }

                return false;
            }
            
            public bool IsAtLeastSqlServer2008R2()
            {
                Version version = new Version(GetVersion());

                if (version == null)
                {
                    throw new InvalidOperationException("Impossibile determinare la versione di SQL Server");
                }

                // Major 10 needs minor 50 or more, e.g. "10.50.1600.1" passes and "10.0.1600.22"
                // fails. Majors from 11 up pass, and 9 or lower fail.
                if (version.Major >= 10)
                {
                    if (version.Major == 10)
                    {
                        return version.Minor >= 50;
                    }
                    return true;
                }

                return false;
            }

            public bool IsSqlServer2005()
            {
                Version version = new Version(GetVersion());

                if (version == null)
                    throw new InvalidOperationException("Impossibile determinare la versione di SQL Server");


                // Only major 9 matches: 9.0 needs build 1399 or later, and any 9.x with a nonzero
                // minor matches, while e.g. "10.0.1600" does not.
                if (version.Major == 9)
                {
                    if (version.Minor == 0 && version.Build >= 1399)
                    {
                        return true;
                    }

                    return version.Minor > 0;
                }

                return false;
            }

            public bool IsSqlServer2008R2()
            {
                Version version = new Version(GetVersion());

                if (version == null)
                    throw new InvalidOperationException("Impossibile determinare la versione di SQL Server");

                // Only major 10 with minor 50 or above matches, so "11.0.2100" passes
                // IsAtLeastSqlServer2008R2 but fails here.
                if (version.Major == 10)
                {
                    return version.Minor >= 50;
                }

                return false;
            }
        }

        /// <summary>
        /// Returned when no suitable instance is found. Every method returns false or an empty
        /// string, and GetInfo only sets IsInstalled to false.
        /// </summary>
        public class SQLServerInexistentInstance : ISQLServerInstance
        {
            public string BuildConnectionString()
            {
                return string.Empty;
            }
            public bool IsRunning()
            {
                return false;
            }
            public bool IsInstalled()
            {
                return false;
            }
            public bool IsHostedOnThisPc()
            {
                return false;
            }
            public string GetVersion()
            {
                return string.Empty;
            }
            public string GetEdition()
            {
                return string.Empty;
            }
            public Due_SqlServerInfo GetInfo()
            {
                Due_SqlServerInfo info = new Due_SqlServerInfo();
                info.IsInstalled = false;
                return info;
            }
            public bool IsAtLeastSqlServer2005()
            {
                return false;
            }
            public bool IsAtLeastSqlServer2008R2()
            {
                return false;
            }

            public bool IsSqlServer2005()
            {
                return false;
            }

            public bool IsSqlServer2008R2()
            {
                return false;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Fixed server, login and database for the fallback instance tried by LoadDefaultInstance.
        /// </summary>
        private static string DEFAULT_INSTANCE_SERVER_NAME = "localhost\\examplesql";
        private static string DEFAULT_INSTANCE_USER_NAME = "sa";
        private static string DEFAULT_INSTANCE_PASSWORD = "<sa-password>";
        private static string DEFAULT_DATABASE_NAME = "master";
        /// <summary>
        /// Either provider may be null; LoadInstanceFromConnectionProvider then returns null and
        /// that candidate is skipped.
        /// </summary>
        private Due_IDbConnectionProvider serverConnectionProvider;
        private Due_IDbConnectionProvider posConnectionProvider;

        public Due_SqlServerInfoManager(Due_IDbConnectionProvider serverConnectionProvider, Due_IDbConnectionProvider posConnectionProvider)
        {
            this.AvailableInstances = new List<ISQLServerInstance>();
            this.serverConnectionProvider = serverConnectionProvider;
            this.posConnectionProvider = posConnectionProvider;
            // Refresh runs synchronously, so construction waits until every connection attempt has
            // finished or failed.
            Refresh();
        }

        #endregion

        #region Properties

        /// <summary>
        /// An unique SQL Server instance to operate with. It can be null
        /// </summary>
        public ISQLServerInstance DefaultInstance
        {
            get;
            protected set;
        }

        public ISQLServerInstance ServerInstance
        {
            get;
            protected set;
        }

        public ISQLServerInstance PosInstance
        {
            get;
            protected set;
        }

        public List<ISQLServerInstance> AvailableInstances
        {
            get;
            protected set;
        }

        #endregion

        #region Methods

        #region Creation

        /// <summary>
        /// Try to retrieve an instance of SQL Server. The server must be currently running.
        /// </summary>
        public void LoadAvailableInstances()
        {
            // The list is rebuilt in a fixed order (server, POS, default), so
            // AvailableInstances[0] is the server instance whenever it is running.
            this.AvailableInstances.Clear();

            SQLServerInstance svrInstance = LoadInstanceFromConnectionProvider(this.serverConnectionProvider);
            if (svrInstance != null && svrInstance.IsRunning())
            {
                this.ServerInstance = svrInstance;
                this.AvailableInstances.Add(svrInstance);
            }

            SQLServerInstance posInstance = LoadInstanceFromConnectionProvider(this.posConnectionProvider);
            if (posInstance != null && posInstance.IsRunning())
            {
                this.PosInstance = posInstance;
                this.AvailableInstances.Add(posInstance);
            }

            SQLServerInstance defaultInstance = LoadDefaultInstance();
            if (defaultInstance != null && defaultInstance.IsRunning())
            {
                this.DefaultInstance = defaultInstance;
                this.AvailableInstances.Add(defaultInstance);
            }
            
        }

        public SQLServerInstance LoadDefaultInstance()
        {
            SQLServerInstance defaultInstance = new SQLServerInstance(DEFAULT_INSTANCE_SERVER_NAME, 
                                                                      DEFAULT_INSTANCE_USER_NAME,
                                                                      DEFAULT_INSTANCE_PASSWORD);
            // Returns null unless the fixed instance accepts a connection.
            if (defaultInstance.IsRunning())
            {
                return defaultInstance;
            }
            
            return null;
        }

        public SQLServerInstance LoadInstanceFromConnectionProvider(Due_IDbConnectionProvider connectionProvider)
        {
            if (connectionProvider == null)
            {
                return null;
            }

            string serverName, databaseName, userName, password;

            try
            {
                // If a provider's connection is not a SqlConnection, the cast yields null and
                // reading ConnectionString throws. The catch turns that into null, as it does for
                // any other provider error.
                IDbConnection cn = connectionProvider.GetNewConnection();
                string connectionString = (cn as SqlConnection).ConnectionString;
                // An unparsable connection string gives null. The parsed parts are used to build
                // an instance with its own connection string.
                if (!Due_DbUtils.TryParseSqlConnectionString(connectionString, 
                                                         out serverName, 
                                                         out databaseName, 
                                                         out userName, 
                                                         out password))
                {
                    return null;
                }
                
            }
            catch
            {
                return null;
            }

            // A connection string without a database falls back to master, just as the
            // three-argument SQLServerInstance constructor does.
            if (!databaseName.HasContent())
            {
                databaseName = DEFAULT_DATABASE_NAME;
            }

            SQLServerInstance instance = new SQLServerInstance(serverName, 
                                                               userName, 
                                                               password,
                                                               databaseName);
            // Only instances that accept a connection are returned.
            if (instance.IsRunning())
            {
                return instance;
            }

            return null;
        }

        /// <summary>
        /// True after a refresh that found at least one running candidate.
        /// </summary>
        public bool IsThereAnyAvailableInstance()
        {
            return (AvailableInstances.Count > 0);
        }

        public bool IsAnyAvailableInstanceHostedOnThisPc()
        {
            return (AllAvailableInstancesHostedOnThisPC().Count > 0);
        }

        public List<ISQLServerInstance> AllAvailableInstancesHostedOnThisPC()
        {
            List<ISQLServerInstance> instances = new List<ISQLServerInstance>();
            
            // Each instance decides locality from its own server name, without opening a
            // connection.
            int idx = 0;
            for (; idx < AvailableInstances.Count; idx++)
            {
                ISQLServerInstance instance = AvailableInstances[idx];
                if (instance.IsHostedOnThisPc())
                {
                    instances.Add(instance);
                }
            }

            return instances;
        }

        public bool IsAnyLocalhostedInstanceAtLeast2005Version()
        {
            var instances = AllAvailableInstancesHostedOnThisPC();
            
            bool ret = false;
            int idx = 0;
            // Stops at the first local instance that qualifies. An instance whose version cannot
            // be read makes this method throw.
            for (; !ret && idx < instances.Count; idx++)
            {
                ret = instances[idx].IsAtLeastSqlServer2005();
            }

            return ret;
        }

        public bool IsAnyLocalhostedInstanceAtLeast2008R2Version()
        {
            var instances = AllAvailableInstancesHostedOnThisPC();

            bool ret = false;
            int idx = 0;
            // Same search as the 2005 check but with the 2008 R2 test; an empty local list gives
            // false.
            for (; !ret && idx < instances.Count; idx++)
            {
                ret = instances[idx].IsAtLeastSqlServer2008R2();
            }

            return ret;
        }

        /// <summary>
        /// Refresh all the information about the instances
        /// </summary>
        public void Refresh()
        {
            // Every refresh opens new test connections to each candidate, so it can block for the
            // connection timeout of any unreachable server.
            LoadAvailableInstances();
        }

        /// <summary>
        /// IsRunning is tested again here, so an instance that stopped after Refresh is skipped.
        /// PosInstance is never considered.
        /// </summary>
        public ISQLServerInstance GetInstanceForDemoInstallation()
        {
            //prima di tutto cerco PosMaster --> si installa in PosMaster, quindi l'istanza corretta dovrebbe risultare essere l'istanza del server del database (visto che PosMaster prende i dati da li, ed è anche installato sullo stesso PC)
            if (this.ServerInstance != null && this.ServerInstance.IsRunning() && this.ServerInstance.IsHostedOnThisPc())
            {
                return this.ServerInstance;
            }
            //poi provo con Default, visto che non ho trovato PosMaster
            //anche Default deve essere locale
            if (this.DefaultInstance != null && this.DefaultInstance.IsRunning() && this.DefaultInstance.IsHostedOnThisPc())
            {
                return this.DefaultInstance;
            }

            //alla fine restituisco una istanza vuota
            return new SQLServerInexistentInstance();
        }

        #endregion

        #endregion

    }
}
