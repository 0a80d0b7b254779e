/*
 * Opens SQL Server connections and resolves connection strings, either as a literal value or as a
 * named entry in the application configuration. GetConnection wraps the string in a
 * MITEBEX_SqlConnectionHolder and opens it. If Open throws, the finally block closes the holder
 * and the exception propagates, so the caller never receives a holder that failed to open. The
 * holder tracks whether it is open, so repeated Open or Close calls do nothing. It can also open
 * the connection inside the hosting environment's impersonation scope.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.DB
{
    internal static class MITEBEX_SqlConnectionHelper
    {
        internal static MITEBEX_SqlConnectionHolder GetConnection(string connectionString, bool revertImpersonation) 
        {
            connectionString.ToUpperInvariant();

            MITEBEX_SqlConnectionHolder connection = new MITEBEX_SqlConnectionHolder(connectionString);

            bool returnConnectionToPool = true;

            try
            {
                connection.Open(null, revertImpersonation);
                // Cleared only after Open returns. Any exception leaves the flag true, so the
                // finally block closes the holder.
                returnConnectionToPool = false;
            }
            finally
            {
                if (returnConnectionToPool)
                {
                    connection.Close();
                    connection = null;
                }
            }
            return connection;
        }


        /// <summary>
        /// Returns null for null or empty input. With lookup on, the input is treated as a name:
        /// for example "Main" returns the string of the "Main" entry in
        /// ConfigurationManager.ConnectionStrings, or null when there is no such entry. With lookup
        /// off, the input is returned as it is.
        /// </summary>
        internal static string GetConnectionString(string specifiedConnectionString, bool lookupConnectionString, bool appLevel) 
        {
            if ((specifiedConnectionString == null) || (specifiedConnectionString.Length < 1)) 
            {
                return null;
            }

            string connectionString = null;

            if (lookupConnectionString) 
            {
                ConnectionStringSettings connObj = ConfigurationManager.ConnectionStrings[specifiedConnectionString];
                if (connObj != null) {
                    connectionString = connObj.ConnectionString;
                }


                if (connectionString == null) 
                    return null;
            }
            else 
            {
                connectionString = specifiedConnectionString;
            }
            return connectionString;
        }



        internal const string s_strUpperDataDirWithToken = "|DATADIRECTORY|";
        private static object s_lock = new object();
    }


    internal sealed class MITEBEX_SqlConnectionHolder 
    {
        /// <summary>
        /// SqlConnection rejects a malformed connection string with ArgumentException, which is
        /// rethrown as MITEBEX_ArgumentException 981.
        /// </summary>
        internal MITEBEX_SqlConnectionHolder(string connectionString) 
        {
            try 
            {
                _Connection = new SqlConnection(connectionString);
            }
            catch (ArgumentException e) 
            {
                throw new MITEBEX_ArgumentException(981, MITEBEX_SR.GetString(MITEBEX_SR.SqlConnectionHelper_Invalid_Connection_String), "connectionString", e);
            }
        }


        /// <summary>
        /// Set only after a successful Connection.Open and cleared by Close. It guards both methods
        /// against repeat calls.
        /// </summary>
        private bool _Opened;
        internal SqlConnection _Connection;

        internal SqlConnection Connection
        {
            get { return _Connection; }
        }

        internal void Open(HttpContext context, bool revertImpersonate)
        {
            if (_Opened)
            {
                return;
            }

            // The scope returned by HostingEnvironment.Impersonate is disposed right after Open,
            // so only opening the connection runs under that identity.
            if (revertImpersonate)
            {
                using (System.Web.Hosting.HostingEnvironment.Impersonate()) {
                    Connection.Open();
                }
            }
            else
            {
                Connection.Open();
            }
            // Set after Open returns, so a failed Open leaves the flag false and a later Close
            // does nothing.
            _Opened = true;
        }

        internal void Close()
        {
            if (!_Opened)
            {
                return;
            }

            Connection.Close();
            _Opened = false;
        }
    }
}
