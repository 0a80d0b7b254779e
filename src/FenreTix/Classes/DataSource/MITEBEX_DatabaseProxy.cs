/*
 * Runs stored procedures against one database, described by the ConnectionType and
 * ConnectionString properties, which must be set before any call. Every method creates a fresh
 * connection through the utility class and adds named parameters from a dictionary. The scalar and
 * non-query methods open and dispose their own connection, while the reader method leaves both
 * command and connection open for the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FenreTix.Classes.Utils;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.DataSource
{
    [ComVisible(true)]
    public class MITEBEX_DatabaseProxy : DB.MITEBEX_IDatabaseProxy
    {
        public string ConnectionString { get; set; }
        public Type ConnectionType { get; set; }
        
        public IDbConnection GetNewConnection()
        {
            return DB.MITEBEX_UtilsDB.GetNewConnection(ConnectionType, ConnectionString);
        }

        /// <summary>
        /// Returns a command on a new, unopened connection; the caller must open the connection and
        /// later dispose both.
        /// </summary>
        public IDbCommand CreateCommand(string command, IDictionary<string, object> parameters)
        {
            IDbConnection conn = GetNewConnection();
            IDbCommand cmd = DB.MITEBEX_UtilsDB.CreateCommand(conn, command);

            DB.MITEBEX_UtilsDB.AddParameters(cmd, parameters);



            return cmd;
        }

        public object ExecuteScalarCommand(string command, IDictionary<string, object> parameters)
        {
            // The using blocks close and dispose the connection and command even when execution
            // throws.
            using (IDbConnection conn = GetNewConnection())
            {
                conn.Open();
                using (IDbCommand cmd = DB.MITEBEX_UtilsDB.CreateCommand(conn, command))
                {
                    DB.MITEBEX_UtilsDB.AddParameters(cmd, parameters);
                    object ret = cmd.ExecuteScalar();
                    return ret;
                }
            }
        }
        public int ExecuteNonQueryCommand(string command, IDictionary<string, object> parameters)
        {
            using (IDbConnection conn = GetNewConnection())
            {
                conn.Open();
                using (IDbCommand cmd = DB.MITEBEX_UtilsDB.CreateCommand(conn, command))
                {
                    DB.MITEBEX_UtilsDB.AddParameters(cmd, parameters);
                    int ret = cmd.ExecuteNonQuery();
                    return ret;
                }
            }
        }

        /// <summary>
        /// The connection stays open while the reader is read, so the caller must dispose the
        /// reader, cmd and conn when done. If Open or ExecuteReader throws, cmd and conn are
        /// already assigned for cleanup.
        /// </summary>
        public IDataReader ExecuteReaderCommand(string command, IDictionary<string, object> parameters, out IDbCommand cmd, out IDbConnection conn)
        {
            cmd = CreateCommand(command, parameters);
            conn = cmd.Connection;
            cmd.Connection.Open();
            return cmd.ExecuteReader();
        }

        public bool TestConnection()
        {
            return DB.MITEBEX_UtilsDB.TestConnection(ConnectionType, ConnectionString);
        }
    }
}
