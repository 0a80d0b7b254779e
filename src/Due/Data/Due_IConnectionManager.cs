using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using Due.Sys;
using Due.Utils;

namespace Due.Data
{
    /// <summary>
    /// Costanti da utilizzare come parametro della funzione GetNewConnection del modulo connessioni per specificare un alias del tipo da utilizzare
    /// </summary>
    [ComVisible(true)]
    public enum Due_DbConnectionTypeAliases
    {
        /// <summary>
        /// Microsoft Sql Server
        /// </summary>
        [Due_ConnectionType(typeof(SqlConnection))]
        [Description("Sql Server")]
        SqlServer,

        /// <summary>
        /// Microsoft Access
        /// </summary>
        [Due_ConnectionType(typeof(OleDbConnection))]
        [Description("Access (OLEDB)")]
        OleDB
    }

    /// <summary>
    /// Definisce le caratteristiche di un manager di connessione
    /// </summary>
    [ComVisible(true)]
    public interface Due_IConnectionManager : Due_IBaseManager, Due_IDiagnosable, Due_IDbConnectionProvider
    {
        /// <summary>
        /// ConnectionType holds the type as a string; GetNewConnection picks it with an alias
        /// instead.
        /// </summary>
        string ConnectionString { get; }
        string ConnectionType { get; }

        /// <summary>
        /// containerType is the type that will hold the new connection.
        /// </summary>
        IDbConnection GetNewConnection(Due_DbConnectionTypeAliases connectionType, Type containerType);
        /// <summary>
        /// Hands connection creation to another provider; after that
        /// IsDelegatingConnectionGeneration reports true.
        /// </summary>
        void SetConnectionProvider(Due_IDbConnectionProvider connProv);
        bool IsDelegatingConnectionGeneration { get; }

        /// <summary>
        /// Copia le configurazioni della connessione in quelle di configurazione se abilitato alla gestione
        /// </summary>
        void CopyConnectionSettingsToConfiguration();


        /// <summary>
        /// Typed variants of GetNewConnection for SQL Server and OLE DB.
        /// </summary>
        SqlConnection GetNewSqlConnection();
        OleDbConnection GetNewOleDbConnection();


        /// <summary>
        /// Clears the connection string shared process-wide, so later connections must be set up
        /// again.
        /// </summary>
        void ClearGlobalConnectionString();

        /// <summary>
        /// Command timeout value applied to commands run through this manager.
        /// </summary>
        int CommandTimeout
        {
            get;
        }
    }

    /// <summary>
    /// Definisce le caratteristiche di un provider di connessioni basato su settings
    /// </summary>
    [ComVisible(true)]
    public interface Due_IConnectionStringByConfigurationProvider
    {
        /// <summary>
        /// Return the settings keys from which the connection string and the connection type are
        /// read.
        /// </summary>
        string GetConnectionStringConfigKey();
        string GetConnectionTypeStrConfigKey();
    }

    /// <summary>
    /// Definisce le caratteristiche di un generatore di connessioni
    /// </summary>
    [ComVisible(true)]
    public interface Due_IDbConnectionProvider
    {
        /// <summary>
        /// Each call returns a new connection, which the caller owns and must dispose.
        /// </summary>
        IDbConnection GetNewConnection();
    }

    /// <summary>
    /// Definisce le caratteristiche di un provider di stringhe di connessione
    /// </summary>
    [ComVisible(true)]
    public interface Due_IDbConnectionStringProvider
    {
        string ConnectionString { get; }
    }
}
