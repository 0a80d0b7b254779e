/*
 * Holds the data of an update offered to an installed instance: download location, installation
 * date, two licence keys and the SQL upgrade commands; ToString shows only the count of those
 * commands, 0 when the list is null.
 */
using System;
using System.Collections.Generic;

namespace Due.ApplicationInfo
{
	/// <summary>
	/// Descrive l'aggiornamento disponibile per un'istanza del software
	/// </summary>
	public class Due_SoftwareDownloadableVersionInfo
	{
		public string DownloadUri { get; set; }
		public DateTime? InstallationDate { get; set; }
		public string ModuliLicenzaKey { get; set; }
		public string DatiLicenzaKey { get; set; }
		public List<UpgradeCommand> SqlCommands { get; set; }

		public override string ToString()
		{
			return string.Format("DownloadUri={0}, InstallationDate={1}, SqlCommands={2}",
				DownloadUri, InstallationDate, SqlCommands == null ? 0 : SqlCommands.Count);
		}
	}
}
