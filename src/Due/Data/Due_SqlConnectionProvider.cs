using System;
using System.Data;
using System.Data.SqlClient;

namespace Due.Data
{
	/// <summary>
    /// Fornisce connessioni SqlServer a partire da una stringa di connessione data
	/// </summary>
    public class Due_SqlConnectionProvider : Due_IDbConnectionProvider, Due_IDbConnectionStringProvider
	{
        public Due_SqlConnectionProvider(String connectionString)
        {
            this.ConnectionString = connectionString;
        }
        public String ConnectionString { get; private set; }

        public IDbConnection GetNewConnection()
        {
            return new SqlConnection(this.ConnectionString);
        }
    }
}
