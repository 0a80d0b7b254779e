namespace Due.ApplicationInfo
{
	/// <summary>
	/// Indica da dove scaricare un pacchetto (prerequisiti, SQL Server, setup completo)
	/// </summary>
	public class Due_SoftwarePrerequisites
	{
		public string DownloadUri { get; set; }

		public override string ToString()
		{
			return "DownloadUri=" + DownloadUri;
		}
	}
}
