using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

using log4net;

using Due.Sys;
using Due.Utils;

using Due.Data.Properties;

namespace Due.Data
{

	/// <summary>
	/// Command used to create a new database into SQL Server if it does not exists.
	/// </summary>
	public sealed class Due_CreateNewDatabaseIfNeededCommand : Due_ICommand<Hashtable>
	{
		/// <summary>
		/// Logger.
		/// </summary>
		private static ILog _log = LogManager.GetLogger( typeof(Due_CreateNewDatabaseIfNeededCommand));

		#region Constructors

		/// <summary>
		/// Parameterless constructor.
		/// </summary>
		public Due_CreateNewDatabaseIfNeededCommand()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Execute command.
		/// </summary>
		/// <param name="parameters">The execution parameters.</param>
		public void Execute(Hashtable parameters)
		{
			if(_log.IsDebugEnabled) _log.Debug("Executing sql scripts...");

			// The instance, user name and password are required; missing or empty values throw
			// InvalidOperationException before any connection is made, and the message names the
			// values read so far.
			String instanceName = Due_HashtableUtils.SafeGet<String>(parameters,"instanceName",null);
			if(!Due_StringUtils.HasContent(instanceName)) throw new InvalidOperationException("Cannot execute a sql script without a valid Sql Server instance name");

			// The database name is required; a missing or empty value throws
			// InvalidOperationException before any connection is made.
			String dbName = Due_HashtableUtils.SafeGet<String>(parameters,"dbName",null);
			if(!Due_StringUtils.HasContent(dbName)) throw new InvalidOperationException(String.Format("Cannot execute a sql script on instance '{0}' without a valid Sql Server database name",instanceName));

			String uid = Due_HashtableUtils.SafeGet<String>(parameters,"uid",null);
			if(!Due_StringUtils.HasContent(uid)) throw new InvalidOperationException(String.Format("Cannot execute a sql script on '{0}\\{1}' without a valid Sql Server username",instanceName,dbName));

			String pwd = Due_HashtableUtils.SafeGet<String>(parameters,"pwd",null);
			if(!Due_StringUtils.HasContent(pwd)) throw new InvalidOperationException(String.Format("User '{2}' cannot execute a sql script on '{0}\\{1}' without a valid Sql Server password",instanceName,dbName,uid));

			// The connection targets master because the target database may not exist yet.
			String connStr = Due_DbUtils.GetNewSqlConnectionString(instanceName,"master",uid,pwd);
			using(SqlConnection connection = new SqlConnection(connStr))
			{
				connection.Open();

				using(SqlCommand command = connection.CreateCommand())
				{
					command.CommandText = Settings.Default.CreateDatabaseIfNotExistsScript;
					// The name is passed as a parameter; the script itself brackets it and escapes
					// any ] before building CREATE DATABASE.
					Due_DbUtils.AddParameter(command,"@DatabaseName",dbName,DbType.String);
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Execute this command without a <paramref name="parameters"/> table.
		/// </summary>
		/// <param name="instanceName">Name of SQL Server instance.</param>
		/// <param name="dbName">Name of Db to create.</param>
		/// <param name="uid">Username.</param>
		/// <param name="pwd">Password.</param>
		public void Execute(String instanceName, String dbName, String uid, String pwd)
		{
			// Hashtable.Add throws ArgumentException on a duplicate key; the four keys here are
			// distinct, and null values are allowed and then rejected by the checks in
			// Execute(Hashtable).
			Hashtable parameters = new Hashtable();
			parameters.Add("instanceName",instanceName);
			parameters.Add("dbName",dbName);
			parameters.Add("uid",uid);
			parameters.Add("pwd",pwd);
			this.Execute(parameters);
		}

		#endregion

	}
}
