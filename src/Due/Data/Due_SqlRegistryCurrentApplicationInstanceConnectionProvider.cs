/*
 * Builds a new SqlConnection on every call from the server, username and password registry values
 * under "DUE". The stored password is decrypted with a fixed key unless it equals a fixed literal
 * or has no content, in which case it goes into the connection string as read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Due.Crypto;
using Due.Sys;
using Due.Utils;

namespace Due.Data
{
	/// <summary>
    /// Fornisce la connessione verso il database presente sul server sqlserver,
    /// la cui chiave di configurazione viene estratta dal registry
	/// </summary>
    public class Due_SqlRegistryCurrentApplicationInstanceConnectionProvider : Due_IDbConnectionProvider
	{
        public Due_SqlRegistryCurrentApplicationInstanceConnectionProvider(String applicationName)
        {
			// An application name without content is rejected with an ArgumentException that names
			// the parameter.
			if (!applicationName.HasContent())
				throw new ArgumentException("Cannot configure without a valid application name", "applicationName");
            this.ApplicationName = applicationName;
        }
        public String ApplicationName { get; private set; }

        public IDbConnection GetNewConnection()
        {

           Due_CryptographyManager manager = Due_ManagersPool.GetManager<Due_CryptographyManager>();
           String connServerName = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "server");
           String connAccount = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "username");
           String connPassword = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "password");
           if (connPassword != "<PLAIN_SUPPORT_PASSWORD>" && connPassword.HasContent())
               connPassword = Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(connPassword, "<XOR_KEY>");
            
            string connString = Due_DbUtils.GetNewSqlConnectionString(connServerName, connAccount, connPassword);
            // The connection is returned unopened; the caller opens it and owns its disposal.
            return new SqlConnection(connString);
        }
        
    }
}
