/*
 * Static helpers that build ADO.NET connections and stored-procedure commands for any provider,
 * given its connection type and connection string, and copy an open data reader into an in-memory
 * DataSet. GetNewConnection creates the connection object, CreateCommand and the AddParameter
 * methods build a command on it, and AddParameters uses GetDbType to choose each parameter type
 * from its value. OpenConnection and CloseConnection report failure as false instead of throwing,
 * and TestConnection relies on that to probe a connection string.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using log4net;
using FenreTix.Classes.Utils;
using System.Collections;
using System.Collections.Generic;

namespace FenreTix.Classes.DB
{
    /// <summary>
    /// Questa classe mette a disposizione alcune funzioni di utilita' applicabili a periferiche o database remoti
    /// </summary>
	[ComVisible(true)]
	public static class MITEBEX_UtilsDB
	{
		/// <summary>
		/// Shared logger; the open and close helpers write to it only when their logging flag is
		/// true.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(MITEBEX_UtilsDB));

		/// <summary>
		/// Returns the name, or the name followed by 1, 2, ... when the table already has a
		/// column of that name, so a result with two columns of one name keeps both.
		/// </summary>
		public static string GetUniqueColumnName(DataTable table, string name)
		{
			string uniqueName = name;
			// Each suffix is added to the original name, not to the last candidate, so with "Id"
			// and "Id1" taken the loop yields "Id2". A null or empty name skips the loop and is
			// returned as it is.
			for (int n = 1; !string.IsNullOrEmpty(uniqueName) && table.Columns.Contains(uniqueName); n++)
			{
				uniqueName = name + n;
			}
			return uniqueName;
		}

		/// <summary>
		/// Copies every remaining row of the reader into one table of a new DataSet, typed from the
		/// reader's schema table. The reader is left open and positioned after its last row, so the
		/// caller still owns it and must close it.
		/// </summary>
		public static DataSet ToDataSet(IDataReader reader)
		{
			DataSet ds = new DataSet();
			DataTable dt = reader.GetSchemaTable();
			DataTable newTable = new DataTable();
            
			// One column is made per schema row in schema order, so column i of the new table
			// matches field i of the reader when the values are copied below.
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				DataRow row = dt.Rows[i];
				// Renaming duplicates matters because DataColumnCollection rejects two columns of
				// the same name, which a join selecting two "Id" columns would produce.
				DataColumn col = new DataColumn(GetUniqueColumnName(newTable, row[ "ColumnName"] as string), row[ "DataType"] as Type);
				newTable.Columns.Add(col);
			}
            
			ds.Tables.Add(newTable);
            
			while (reader.Read())
			{
				DataRow row = newTable.NewRow();
				for (int i = 0; i < reader.FieldCount; i++)
				{
					// Null database values arrive as DBNull.Value, which a DataRow accepts in any
					// column type.
					row[i] = reader.GetValue(i);
				}
                
				newTable.Rows.Add(row);
			}
            
			return ds;
		}
        
        /// <summary>
        /// Returns true only if a connection of the given type opens with this string. A null type,
        /// an empty string or any exception, including one from creating the connection, gives
        /// false.
        /// </summary>
        public static bool TestConnection(Type connectionType, string connectionString)
        {
            if (connectionType == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(connectionString))
            {
                return false;
            }

            try
            {
                IDbConnection conn = GetNewConnection(connectionType, connectionString);
                if (OpenConnection(conn, true))
                {
                    CloseConnection(conn, true);
                    return true;
                }
                CloseConnection(conn, true);
                return false;
            }
            catch
            {
                return false;
            }
        }
        
        public static IDbConnection GetNewConnection(Type connectionType, string connectionString)
        {
            // The type must implement IDbConnection and have a public parameterless constructor.
            // Otherwise this line throws, and the connection is returned unopened.
            IDbConnection conn = (IDbConnection) Activator.CreateInstance(connectionType);
            conn.ConnectionString = connectionString;
            return conn;
        }
        
        public static bool OpenConnection(IDbConnection conn)
        {
            return OpenConnection(conn, false);
        }
        
        /// <summary>
        /// Returns true if the connection is open after the call and false on a null connection or
        /// a failed open. Exceptions are caught and logged only when attivaLogging is true.
        /// </summary>
        public static bool OpenConnection(IDbConnection conn, bool attivaLogging)
        {
            if (conn == null)
            {
                return false;
            }
            if (conn.State == ConnectionState.Open)
            {
                return true;
            }
            // Any state other than Open or Closed goes straight to Open here, without a Close
            // first.
            if (conn.State != ConnectionState.Closed)
            {
                try
                {
                    conn.Open();
                    return true;
                }
                catch (Exception e)
                {
                    if (attivaLogging)
                    {
                        _log.Error("OpenConnection", e);
                    }
                    return false;
                }
            }
            try
            {
                // This path is reached only when the state is Closed.
                conn.Close();
                conn.Open();
                return true;
            }
            catch (Exception e)
            {
                if (attivaLogging)
                {
                    _log.Error("OpenConnection", e);
                }
                return false;
            }
        }
        
        public static bool CloseConnection(IDbConnection conn)
        {
            return CloseConnection(conn, false);
        }
        /// <summary>
        /// Returns true when the connection ends up closed, including when it was already closed,
        /// and false on null or when Close throws.
        /// </summary>
        public static bool CloseConnection(IDbConnection conn, bool attivaLogging)
        {
            if (conn == null)
            {
                return false;
            }
            if (conn.State == ConnectionState.Closed)
            {
                return true;
            }
            if (conn.State != ConnectionState.Closed)
            {
                try
                {
                    conn.Close();
                    return true;
                }
                catch (Exception e)
                {
                    if (attivaLogging)
                    {
                        _log.Error("CloseConnection", e);
                    }
                    return false;
                }
            }
            return false;
        }

        public static bool isValidIdDB(object val)
        {
            // Only a value that the helper converts to a number above zero counts as a valid id.
            // Zero and negatives are rejected.
            if ((MITEBEX_Utils.SafeCastToInt32(val, -1) > 0))
            {
                return true;
            }
            return false;
        }
        
        
        /// <summary>
        /// Every command built here runs as a stored procedure, so the command argument is a
        /// procedure name, not SQL text. The timeout is 900 seconds, and the connection is not
        /// opened.
        /// </summary>
        public static IDbCommand CreateCommand(IDbConnection conn, string command)
        {
            IDbCommand data_command = conn.CreateCommand();
            data_command.CommandText = command;
            data_command.CommandType = CommandType.StoredProcedure;
            data_command.CommandTimeout = 900;
            return data_command;
        }
        
        /// <summary>
        /// Four overloads build one parameter and add it to the command. Those without a value
        /// leave Value unset, which suits output parameters, and Size and Precision are set only
        /// where given.
        /// </summary>
        public static IDbDataParameter AddParameter(IDbCommand cmd, string name, DbType type, ParameterDirection direction)
        {
            IDbDataParameter par = cmd.CreateParameter();
            par.DbType = type;
            par.Direction = direction;
            par.ParameterName = name;
            cmd.Parameters.Add(par);
            return par;
        }
        
        public static IDbDataParameter AddParameter(IDbCommand cmd, string name, DbType type, ParameterDirection direction, object value)
        {
            IDbDataParameter par = cmd.CreateParameter();
            par.DbType = type;
            par.Direction = direction;
            par.ParameterName = name;
            par.Value = value;
            cmd.Parameters.Add(par);
            return par;
        }
        
        public static IDbDataParameter AddParameter(IDbCommand cmd, string name, DbType type, ParameterDirection direction, int size, byte precision)
        {
            IDbDataParameter par = cmd.CreateParameter();
            par.DbType = type;
            par.Direction = direction;
            par.ParameterName = name;
            par.Size = size;
            par.Precision = precision;
            cmd.Parameters.Add(par);
            return par;
        }
        
        public static IDbDataParameter AddParameter(IDbCommand cmd, string name, DbType type, ParameterDirection direction, object value, int size, byte precision)
        {
            IDbDataParameter par = cmd.CreateParameter();
            par.DbType = type;
            par.Direction = direction;
            par.ParameterName = name;
            par.Value = value;
            par.Size = size;
            par.Precision = precision;
            cmd.Parameters.Add(par);
            return par;
        }
        
        public static void AddParameters(IDbCommand cmd, IDictionary<string, object> parameters)
        {
            if ((parameters == null) || (parameters.Count == 0))
            {
                return;
            }
            foreach (var item in parameters)
            {
                DbType dbType = GetDbType(item.Value);
                string parName = (item.Key.StartsWith("@") ? item.Key : "@" + item.Key);
                // Null values are sent as DBNull.Value; GetDbType maps them to String.
                AddParameter(cmd, parName, dbType, ParameterDirection.Input, item.Value ?? DBNull.Value);
            }
        }
        
        /// <summary>
        /// Each value matches at most one of the checks below, so their order does not change the
        /// result. Any other value, such as a string, a Guid or null, stays String. For example, 5
        /// gives Int32, 5L gives Int64 and 2.5f gives Decimal.
        /// </summary>
        public static DbType GetDbType(object val)
        {
            // inizializzo la variabile dbType ad un valore di default, in questo caso nvarchar
            DbType dbType = DbType.String;
            
            if (val is DateTime)
            {
                dbType = DbType.DateTime;
            }

            if (val is double)
            {
                dbType = DbType.Double;
            }

            if (val is bool)
            {
                dbType = DbType.Boolean;
            }

            if (val is decimal)
            {
                dbType = DbType.Decimal;
            }

            if (val is float)
            {
                dbType = DbType.Decimal;
            }

            if (val is int)
            {
                dbType = DbType.Int32;
            }

            if (val is short)
            {
                dbType = DbType.Int16;
            }

            if (val is long)
            {
                dbType = DbType.Int64;
            }
            return dbType;
        }
    }
}
