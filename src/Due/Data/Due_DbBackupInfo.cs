namespace Due.Data
{

	/// <summary>
	/// Due Db Backup Information.
	/// </summary>
	public class Due_DbBackupInfo
	{

		/// <summary>
		/// Backup file name.
		/// </summary>
		public string BackupFileName { get; internal set; }

		/// <summary>
		/// Db name.
		/// </summary>
		public string DbName { get; internal set; }


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="dbName">The name of the database.</param>
		/// <param name="backupFileName">The file name of the backup of this database.</param>
		public Due_DbBackupInfo(string dbName, string backupFileName)
		{
			// Both values are stored as given, without checks; either may be null.
			this.DbName = dbName;
			this.BackupFileName = backupFileName;
		}

	}
}
