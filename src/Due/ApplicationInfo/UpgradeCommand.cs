/*
 * Carries one SQL script with its name, target server, database and type, plus a one-line summary
 * for logs.
 */
namespace Due.ApplicationInfo
{
	/// <summary>
	/// Comando sql di correzione inviato dal server degli aggiornamenti
	/// </summary>
	public class UpgradeCommand
	{
		public int CommandId { get; set; }
		public string SqlScript { get; set; }
		public string SqlScriptName { get; set; }
		public string DatabaseName { get; set; }
		public string ServerName { get; set; }
		public string DbType { get; set; }
		public string FilePathAndName { get; set; }

		public override string ToString()
		{
			// For example, Id 5, script fix.sql, type SQL, server SRV and database DB give "5
			// fix.sql (SQL SRV\DB)".
			return string.Format("{0} {1} ({2} {3}\\{4})", CommandId, SqlScriptName, DbType, ServerName, DatabaseName);
		}
	}
}
