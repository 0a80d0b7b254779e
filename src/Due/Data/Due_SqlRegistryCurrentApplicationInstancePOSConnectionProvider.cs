/*
 * Builds a new SqlConnection on every call from the Pos_server, Pos_username and Pos_password
 * registry values under "DUE", so it targets the server named by those prefixed values rather than
 * by the unprefixed ones. Unless the stored password equals a fixed literal or has no content, it
 * is decrypted with a fixed key before the connection string is built.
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
    public class Due_SqlRegistryCurrentApplicationInstancePOSConnectionProvider : Due_IDbConnectionProvider
	{
        public Due_SqlRegistryCurrentApplicationInstancePOSConnectionProvider(String applicationName)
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
           String connPOSServerName = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "Pos_server");
           String connPOSAccount = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "Pos_username");
           String connPOSPassword = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "Pos_password");
           if (connPOSPassword != "<PLAIN_SUPPORT_PASSWORD>" && connPOSPassword.HasContent())
               connPOSPassword = Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(connPOSPassword, "<XOR_KEY>");
            
            string connString = Due_DbUtils.GetNewSqlConnectionString(connPOSServerName, connPOSAccount, connPOSPassword);
            // Returned unopened; the caller opens the connection and is responsible for disposing
            // it.
            return new SqlConnection(connString);
        }
        
    }
}
