using System;
using System.Data;
using System.Data.OleDb;

namespace Due.Data
{
	/// <summary>
    /// Fornisce connessioni OleDb a partire da una stringa di connessione data
	/// </summary>
    public class Due_OleDbConnectionProvider : Due_IDbConnectionProvider, Due_IDbConnectionStringProvider
	{
        public Due_OleDbConnectionProvider(String connectionString)
        {
            this.ConnectionString = connectionString;
        }
        public String ConnectionString { get; private set; }

        public IDbConnection GetNewConnection()
        {
            return new OleDbConnection(this.ConnectionString);
        }
    }
}
